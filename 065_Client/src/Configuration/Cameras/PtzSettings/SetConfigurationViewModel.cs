/*
 * Backs a dialog for editing a camera's ONVIF PTZ configuration. It loads the configuration and
 * its options through IOnvifPtzService, or takes a preloaded copy, and lets the user pick one
 * coordinate space per movement kind, edit pan/tilt and zoom limits and a default timeout, then
 * sends the rebuilt configuration back. Spaces appear as short labels taken from their URIs, and a
 * selected label is mapped back to its space by its position in the list. Limit fields are strings
 * for the view, while parallel float fields keep the last parsed numbers; choosing another
 * absolute space rescales those numbers into the new space's range. Sending needs the aggregate
 * Valid flag, no send in progress, and at least one user edit, tracked by hasChanges and muted by
 * suppressChangeTracking while loading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using WindowsClientApi.VideoSourceHandling.Onvif;

namespace Client.Configuration.Cameras.PtzSettings
{
    /// <summary>
    /// Relies on WindowViewModelBase for the Get/Set property store, RegisterValidators and View.
    /// Every editable setter ends in NotifyEditablePropertyChanged, so the first user edit is what
    /// enables sending.
    /// </summary>
    public class SetConfigurationViewModel : WindowViewModelBase
    {
        private readonly IOnvifPtzService onvifPtzService;
        private readonly IViewService viewService;
        private readonly Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService;
        /// <summary>
        /// Passed to each service call and included in the log messages.
        /// </summary>
        private readonly CameraModel camera;

        /// <summary>
        /// Last successfully parsed numbers for the six limit text fields; an entry that does not
        /// parse leaves the previous number in place. BuildConfigurationForSend sends these
        /// numbers, not the text, and RemapLimitDisplay rescales them when the absolute space
        /// changes.
        /// </summary>
        private float panTiltLimitXMinValue;
        private float panTiltLimitXMaxValue;
        private float panTiltLimitYMinValue;
        private float panTiltLimitYMaxValue;
        private float zoomLimitMinValue;
        private float zoomLimitMaxValue;
        /// <summary>
        /// Created lazily by the SendCommand getter.
        /// </summary>
        private RelayCommand sendCommand;
        /// <summary>
        /// Set by the first user edit after loading and cleared by a successful send; CanSend
        /// requires it.
        /// </summary>
        private bool hasChanges;
        /// <summary>
        /// True only while InitializeRangesAsync applies defaults and the loaded configuration, so
        /// those programmatic property sets are not counted as user edits.
        /// </summary>
        private bool suppressChangeTracking;
        /// <summary>
        /// Range description of the selected absolute pan/tilt space. Validation checks limits
        /// against it, and UpdateAbsolutePanTiltRange uses the previous value as the source range
        /// when rescaling. While it is null, range checks pass.
        /// </summary>
        private Space2DDescriptionDto appliedPanTiltRange;
        /// <summary>
        /// Zoom counterpart of appliedPanTiltRange; only its XRange is used.
        /// </summary>
        private Space1DDescriptionDto appliedZoomRange;
        /// <summary>
        /// Device options, null until loading succeeds; spaces are looked up in its arrays by the
        /// position of the selected label.
        /// </summary>
        private PtzConfigurationOptionsDto configurationOptions;

        /// <summary>
        /// Overload without a preloaded configuration, so the options are always fetched from the
        /// device.
        /// </summary>
        public SetConfigurationViewModel(
            IOnvifPtzService onvifPtzService,
            NodeDto ptzNode,
            CameraModel camera,
            IViewService viewService,
            Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService)
            : this(onvifPtzService, ptzNode, camera, viewService, dispatcherService, null)
        {
        }

        /// <summary>
        /// A non-null preloadedConfiguration replaces the fetch from the device.
        /// </summary>
        public SetConfigurationViewModel(
            IOnvifPtzService onvifPtzService,
            NodeDto ptzNode,
            CameraModel camera,
            IViewService viewService,
            Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService,
            PtzConfigurationWithOptionsDto preloadedConfiguration)
        {
            if (onvifPtzService == null)
            {
                throw new ArgumentNullException(nameof(onvifPtzService));
            }

            this.onvifPtzService = onvifPtzService;
            this.viewService = viewService ?? throw new ArgumentNullException(nameof(viewService));
            this.dispatcherService = dispatcherService ?? throw new ArgumentNullException(nameof(dispatcherService));
            if (ptzNode == null)
            {
                throw new ArgumentNullException(nameof(ptzNode));
            }

            this.camera = camera ?? throw new ArgumentNullException(nameof(camera));

            Device = camera.Name;
            // Starts valid so nothing is flagged before loading; a failed load sets it to false.
            Valid = true;

            // Registered before loading starts, so the rules already exist when ApplyConfiguration
            // fills the fields.
            RegisterFieldValidators();
            // Not awaited. With a preloaded configuration there is no await on that path, so
            // loading finishes before the constructor returns; otherwise the rest of loading runs
            // once the fetch completes.
            InitializeRangesAsync(preloadedConfiguration).CrashOnFaulted();

            CloseCommand = new RelayCommand(CloseDialog);
        }

        public string Device { get; set; }

        /// <summary>
        /// Display labels, one per space in the matching options array and in the same order; a
        /// label's position is how SelectedSpaceIndex finds its space.
        /// </summary>
        public IReadOnlyList<string> AbsolutePanTiltPositionSpaceOptions { get => Get<IReadOnlyList<string>>(); set => Set(value); }
        public IReadOnlyList<string> AbsoluteZoomPositionSpaceOptions { get => Get<IReadOnlyList<string>>(); set => Set(value); }
        public IReadOnlyList<string> RelativePanTiltTranslationSpaceOptions { get => Get<IReadOnlyList<string>>(); set => Set(value); }
        public IReadOnlyList<string> RelativeZoomTranslationSpaceOptions { get => Get<IReadOnlyList<string>>(); set => Set(value); }
        public IReadOnlyList<string> ContinuousPanTiltVelocitySpaceOptions { get => Get<IReadOnlyList<string>>(); set => Set(value); }
        public IReadOnlyList<string> ContinuousZoomVelocitySpaceOptions { get => Get<IReadOnlyList<string>>(); set => Set(value); }
        public IReadOnlyList<string> PanTiltSpeedSpaceOptions { get => Get<IReadOnlyList<string>>(); set => Set(value); }
        public IReadOnlyList<string> ZoomSpeedSpaceOptions { get => Get<IReadOnlyList<string>>(); set => Set(value); }

        /// <summary>
        /// The configuration as loaded. BuildConfigurationForSend copies its identity, speeds,
        /// ramps and fallback limits into the outgoing object.
        /// </summary>
        public PtzConfigurationDto Configuration { get => Get<PtzConfigurationDto>(); set => Set(value); }

        /// <summary>
        /// The order inside the setter matters: the new space's range must be applied, and the
        /// limits rescaled, before validation runs against it.
        /// </summary>
        public string SelectedAbsolutePanTiltPositionSpace
        {
            get => Get<string>();
            set
            {
                Set(value);
                UpdateAbsolutePanTiltRange();
                CheckIfAllValid();
                NotifyEditablePropertyChanged();
            }
        }

        /// <summary>
        /// Same sequence as the pan/tilt selection, using the zoom range.
        /// </summary>
        public string SelectedAbsoluteZoomPositionSpace
        {
            get => Get<string>();
            set
            {
                Set(value);
                UpdateAbsoluteZoomRange();
                CheckIfAllValid();
                NotifyEditablePropertyChanged();
            }
        }

        /// <summary>
        /// Non-absolute spaces have no editable limits here, so changing one only marks the dialog
        /// as edited.
        /// </summary>
        public string SelectedRelativePanTiltTranslationSpace
        {
            get => Get<string>();
            set
            {
                Set(value);
                NotifyEditablePropertyChanged();
            }
        }

        public string SelectedRelativeZoomTranslationSpace
        {
            get => Get<string>();
            set
            {
                Set(value);
                NotifyEditablePropertyChanged();
            }
        }

        public string SelectedContinuousPanTiltVelocitySpace
        {
            get => Get<string>();
            set
            {
                Set(value);
                NotifyEditablePropertyChanged();
            }
        }

        public string SelectedContinuousZoomVelocitySpace
        {
            get => Get<string>();
            set
            {
                Set(value);
                NotifyEditablePropertyChanged();
            }
        }

        public string SelectedPanTiltSpeedSpace
        {
            get => Get<string>();
            set
            {
                Set(value);
                NotifyEditablePropertyChanged();
            }
        }

        public string SelectedZoomSpeedSpace
        {
            get => Get<string>();
            set
            {
                Set(value);
                NotifyEditablePropertyChanged();
            }
        }

        /// <summary>
        /// The text is stored even when it does not parse, so validation can flag it, while the
        /// float field changes only on a successful parse. A change is also raised for
        /// PanTiltLimitXMax, because that field's ordering rule depends on this value; for example,
        /// min 2 against max 1 makes both fields invalid.
        /// </summary>
        public string PanTiltLimitXMin
        {
            get => Get<string>();
            set
            {
                // Parsed with the current culture, so in a comma-decimal culture "0,5" is read as
                // 0.5.
                if (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out float result))
                {
                    panTiltLimitXMinValue = result;
                }

                Set(value);
                CheckIfAllValid();
                OnPropertyChanged(nameof(PanTiltLimitXMax));
                NotifyEditablePropertyChanged();
            }
        }

        /// <summary>
        /// Mirror of PanTiltLimitXMin, pairing with PanTiltLimitXMin for the ordering rule.
        /// </summary>
        public string PanTiltLimitXMax
        {
            get => Get<string>();
            set
            {
                if (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out float result))
                {
                    panTiltLimitXMaxValue = result;
                }

                Set(value);
                CheckIfAllValid();
                OnPropertyChanged(nameof(PanTiltLimitXMin));
                NotifyEditablePropertyChanged();
            }
        }

        /// <summary>
        /// Same pattern as the X limits, for the tilt axis.
        /// </summary>
        public string PanTiltLimitYMin
        {
            get => Get<string>();
            set
            {
                if (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out float result))
                {
                    panTiltLimitYMinValue = result;
                }

                Set(value);
                CheckIfAllValid();
                OnPropertyChanged(nameof(PanTiltLimitYMax));
                NotifyEditablePropertyChanged();
            }
        }

        public string PanTiltLimitYMax
        {
            get => Get<string>();
            set
            {
                if (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out float result))
                {
                    panTiltLimitYMaxValue = result;
                }

                Set(value);
                CheckIfAllValid();
                OnPropertyChanged(nameof(PanTiltLimitYMin));
                NotifyEditablePropertyChanged();
            }
        }

        /// <summary>
        /// Same pattern for the zoom range, using appliedZoomRange for checks.
        /// </summary>
        public string ZoomLimitMin
        {
            get => Get<string>();
            set
            {
                if (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out float result))
                {
                    zoomLimitMinValue = result;
                }

                Set(value);
                CheckIfAllValid();
                OnPropertyChanged(nameof(ZoomLimitMax));
                NotifyEditablePropertyChanged();
            }
        }

        public string ZoomLimitMax
        {
            get => Get<string>();
            set
            {
                if (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out float result))
                {
                    zoomLimitMaxValue = result;
                }

                Set(value);
                CheckIfAllValid();
                OnPropertyChanged(nameof(ZoomLimitMin));
                NotifyEditablePropertyChanged();
            }
        }

        /// <summary>
        /// Seconds as text. IsTimeoutValid checks it against the device's bounds, and it is
        /// converted to an ISO 8601 duration only when sending.
        /// </summary>
        public string DefaultPTZTimeout
        {
            get => Get<string>();
            set
            {
                Set(value);
                CheckIfAllValid();
                NotifyEditablePropertyChanged();
            }
        }

        /// <summary>
        /// Text such as "1 – 60 seconds", set only when the device reports at least one bound that
        /// converts.
        /// </summary>
        public string PTZTimeoutRange { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// "min to max" text for the selected absolute spaces, rebuilt by
        /// UpdateAbsolutePanTiltRange and UpdateAbsoluteZoomRange.
        /// </summary>
        public string PanTiltLimitXRange { get => Get<string>(); set => Set(value); }
        public string PanTiltLimitYRange { get => Get<string>(); set => Set(value); }
        public string ZoomLimitRange { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// Aggregate of the limit and timeout checks, recomputed by CheckIfAllValid; the setter
        /// also raises CanSend so the send action follows it.
        /// </summary>
        public bool Valid
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnPropertyChanged(nameof(CanSend));
            }
        }

        /// <summary>
        /// True for the duration of a send; the setter raises CanSend so a second send cannot start
        /// meanwhile.
        /// </summary>
        public bool IsSending
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnPropertyChanged(nameof(CanSend));
            }
        }

        public bool CanSend => Valid && !IsSending && hasChanges;

        /// <summary>
        /// Each flag is true when the device lists at least one space of that kind. Its setter also
        /// raises the grouped property that ORs the pan/tilt and zoom flags.
        /// </summary>
        public bool HasAbsolutePanTiltPositionSpace { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(HasPositionSpaces)); } }
        public bool HasAbsoluteZoomPositionSpace { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(HasPositionSpaces)); } }
        public bool HasRelativePanTiltTranslationSpace { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(HasTranslationSpaces)); } }
        public bool HasRelativeZoomTranslationSpace { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(HasTranslationSpaces)); } }
        public bool HasContinuousPanTiltVelocitySpace { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(HasVelocitySpaces)); } }
        public bool HasContinuousZoomVelocitySpace { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(HasVelocitySpaces)); } }
        public bool HasPanTiltSpeedSpace { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(HasSpeedSpaces)); } }
        public bool HasZoomSpeedSpace { get => Get<bool>(); set { Set(value); OnPropertyChanged(nameof(HasSpeedSpaces)); } }

        /// <summary>
        /// True when either axis offers a space; for example, a device with only zoom position
        /// spaces still makes this true.
        /// </summary>
        public bool HasPositionSpaces => HasAbsolutePanTiltPositionSpace || HasAbsoluteZoomPositionSpace;
        public bool HasTranslationSpaces => HasRelativePanTiltTranslationSpace || HasRelativeZoomTranslationSpace;
        public bool HasVelocitySpaces => HasContinuousPanTiltVelocitySpace || HasContinuousZoomVelocitySpace;
        public bool HasSpeedSpaces => HasPanTiltSpeedSpace || HasZoomSpeedSpace;

        public ICommand SendCommand
        {
            get
            {
                if (sendCommand == null)
                {
                    sendCommand = new RelayCommand(Send);
                }

                return sendCommand;
            }
        }

        private void Send()
        {
            SendAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Sends a configuration rebuilt from the current fields. A failure, whether a false result
        /// or a non-fatal exception, shows an error message box; success clears the edit flag.
        /// </summary>
        private async Task SendAsync()
        {
            // Re-checks the same conditions as CanSend, so running the command while invalid, busy
            // or unchanged does nothing.
            if (!Valid || IsSending || !hasChanges)
            {
                return;
            }

            // The configuration is built before IsSending flips, so it reflects the fields as they
            // were when Send was pressed.
            PtzConfigurationDto configuration = BuildConfigurationForSend();

            IsSending = true;

            bool success;
            try
            {
                // The device options travel with the configuration; CancellationToken.None means
                // the call cannot be cancelled from here.
                success = await onvifPtzService.TrySendConfigurationAsync(camera, new PtzConfigurationWithOptionsDto(configuration, configurationOptions), CancellationToken.None);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // A non-fatal exception is logged and treated like a false result, so the user
                // sees the same message.
                Log.Warn("Failed to set ONVIF PTZ configuration for camera {0}. {1}", camera, ex);
                success = false;
            }
            finally
            {
                // Reset in finally so the command becomes available again whether the call
                // returned or threw.
                IsSending = false;
            }

            if (!success)
            {
                // Shown through the dispatcher, because the code after the await is not guaranteed
                // to be on the UI thread.
                await dispatcherService.DispatchOnUIThreadAsync(() => viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.ResourceManager.GetString("Ptz_FailedToSetConfiguration", CultureInfo.CurrentUICulture),
                    Resources.ResourceManager.GetString("Ptz_SetConfigurationTitle", CultureInfo.CurrentUICulture),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    UserInteractionTelemetryResources.FailedToSetPtz));
            }
            else
            {
                // After success the current values become the baseline, and the next edit enables
                // Send again.
                hasChanges = false;
                OnPropertyChanged(nameof(CanSend));
            }
        }

        /// <summary>
        /// Maps each selected label back to its space by list position and sends that space's URI.
        /// For example, with two absolute pan/tilt spaces and the second label selected, the index
        /// is 1 and AbsolutePanTiltPositionSpace[1].URI is sent; with no such spaces the index is
        /// -1 and the URI is null. configurationOptions is dereferenced directly.
        /// </summary>
        private PtzConfigurationDto BuildConfigurationForSend()
        {
            int absolutePanTiltIndex = SelectedSpaceIndex(AbsolutePanTiltPositionSpaceOptions, SelectedAbsolutePanTiltPositionSpace, configurationOptions.AbsolutePanTiltPositionSpace?.Length ?? 0);
            int absoluteZoomIndex = SelectedSpaceIndex(AbsoluteZoomPositionSpaceOptions, SelectedAbsoluteZoomPositionSpace, configurationOptions.AbsoluteZoomPositionSpace?.Length ?? 0);
            int relativePanTiltIndex = SelectedSpaceIndex(RelativePanTiltTranslationSpaceOptions, SelectedRelativePanTiltTranslationSpace, configurationOptions.RelativePanTiltTranslationSpace?.Length ?? 0);
            int relativeZoomIndex = SelectedSpaceIndex(RelativeZoomTranslationSpaceOptions, SelectedRelativeZoomTranslationSpace, configurationOptions.RelativeZoomTranslationSpace?.Length ?? 0);
            int continuousPanTiltIndex = SelectedSpaceIndex(ContinuousPanTiltVelocitySpaceOptions, SelectedContinuousPanTiltVelocitySpace, configurationOptions.ContinuousPanTiltVelocitySpace?.Length ?? 0);
            int continuousZoomIndex = SelectedSpaceIndex(ContinuousZoomVelocitySpaceOptions, SelectedContinuousZoomVelocitySpace, configurationOptions.ContinuousZoomVelocitySpace?.Length ?? 0);
            int panTiltSpeedIndex = SelectedSpaceIndex(PanTiltSpeedSpaceOptions, SelectedPanTiltSpeedSpace, configurationOptions.PanTiltSpeedSpace?.Length ?? 0);
            int zoomSpeedIndex = SelectedSpaceIndex(ZoomSpeedSpaceOptions, SelectedZoomSpeedSpace, configurationOptions.ZoomSpeedSpace?.Length ?? 0);

            // Fields the dialog does not edit (id, node, speeds, name, use count, ramps) come from
            // the loaded configuration, falling back to null, 0 or false when none was loaded.
            PtzConfigurationDto currentConfiguration = Configuration;
            Space2DDescriptionDto panTiltLimits = currentConfiguration?.PanTiltLimits;
            Space1DDescriptionDto zoomLimits = currentConfiguration?.ZoomLimits;

            string absolutePanTiltPositionSpaceUri = SelectedSpaceUri(configurationOptions.AbsolutePanTiltPositionSpace, absolutePanTiltIndex);
            string absoluteZoomPositionSpaceUri = SelectedSpaceUri(configurationOptions.AbsoluteZoomPositionSpace, absoluteZoomIndex);

            // Limits are rebuilt from the parsed floats only when the device offers an absolute
            // space; otherwise the loaded limits pass through unchanged. Rebuilt limits carry the
            // selected space's URI.
            if (HasAbsolutePanTiltPositionSpace)
            {
                panTiltLimits = new Space2DDescriptionDto(
                    new FloatRangeDto(panTiltLimitXMinValue, panTiltLimitXMaxValue),
                    new FloatRangeDto(panTiltLimitYMinValue, panTiltLimitYMaxValue),
                    absolutePanTiltPositionSpaceUri);
            }

            if (HasAbsoluteZoomPositionSpace)
            {
                zoomLimits = new Space1DDescriptionDto(
                    new FloatRangeDto(zoomLimitMinValue, zoomLimitMaxValue),
                    absoluteZoomPositionSpaceUri);
            }

            // Arguments are positional. The timeout is converted from the seconds text and becomes
            // null when that text is empty, does not parse, or is negative.
            return new PtzConfigurationDto(
                currentConfiguration?.Id,
                currentConfiguration?.NodeId,
                panTiltLimits,
                zoomLimits,
                absolutePanTiltPositionSpaceUri,
                absoluteZoomPositionSpaceUri,
                SelectedSpaceUri(configurationOptions.RelativePanTiltTranslationSpace, relativePanTiltIndex),
                SelectedSpaceUri(configurationOptions.RelativeZoomTranslationSpace, relativeZoomIndex),
                SelectedSpaceUri(configurationOptions.ContinuousPanTiltVelocitySpace, continuousPanTiltIndex),
                SelectedSpaceUri(configurationOptions.ContinuousZoomVelocitySpace, continuousZoomIndex),
                SelectedSpaceUri(configurationOptions.PanTiltSpeedSpace, panTiltSpeedIndex),
                currentConfiguration?.PanTiltSpeed,
                SelectedSpaceUri(configurationOptions.ZoomSpeedSpace, zoomSpeedIndex),
                currentConfiguration?.ZoomSpeed,
                currentConfiguration?.Name,
                currentConfiguration?.UseCount ?? 0,
                SecondsToIsoTimeout(DefaultPTZTimeout),
                currentConfiguration?.MoveRamp ?? 0,
                currentConfiguration?.MoveRampSpecified ?? false,
                currentConfiguration?.PresetRamp ?? 0,
                currentConfiguration?.PresetRampSpecified ?? false,
                currentConfiguration?.PresetTourRamp ?? 0,
                currentConfiguration?.PresetTourRampSpecified ?? false);
        }

        /// <summary>
        /// Each limit gets two rules with the same message: the value must lie inside the selected
        /// space's range, and min must not exceed max. The lambdas read fields when they run, so
        /// they follow later changes of the selected space and the applied range.
        /// </summary>
        private void RegisterFieldValidators()
        {
            string invalidValueMessage = Resources.SetConfigurationContentView_InvalidValue;

            RegisterValidators(() => this.PanTiltLimitXMin,
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = () => WithinRange(HasAbsolutePanTiltPositionSpace, PanTiltLimitXMin, appliedPanTiltRange?.XRange) },
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = ArePanTiltXLimitsOrdered });
            RegisterValidators(() => this.PanTiltLimitXMax,
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = () => WithinRange(HasAbsolutePanTiltPositionSpace, PanTiltLimitXMax, appliedPanTiltRange?.XRange) },
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = ArePanTiltXLimitsOrdered });
            RegisterValidators(() => this.PanTiltLimitYMin,
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = () => WithinRange(HasAbsolutePanTiltPositionSpace, PanTiltLimitYMin, appliedPanTiltRange?.YRange) },
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = ArePanTiltYLimitsOrdered });
            RegisterValidators(() => this.PanTiltLimitYMax,
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = () => WithinRange(HasAbsolutePanTiltPositionSpace, PanTiltLimitYMax, appliedPanTiltRange?.YRange) },
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = ArePanTiltYLimitsOrdered });
            RegisterValidators(() => this.ZoomLimitMin,
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = () => WithinRange(HasAbsoluteZoomPositionSpace, ZoomLimitMin, appliedZoomRange?.XRange) },
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = AreZoomLimitsOrdered });
            RegisterValidators(() => this.ZoomLimitMax,
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = () => WithinRange(HasAbsoluteZoomPositionSpace, ZoomLimitMax, appliedZoomRange?.XRange) },
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = AreZoomLimitsOrdered });
            // The timeout has a single rule combining the number check and the device bounds.
            RegisterValidators(() => this.DefaultPTZTimeout,
                new TrueOnBoolFuncValidationRule(invalidValueMessage) { BoolFunc = IsTimeoutValid });
        }

        /// <summary>
        /// Recomputes the aggregate from the same checks the field rules use, so Valid and the
        /// per-field errors agree. It needs calling after any change to a limit, a range or the
        /// timeout.
        /// </summary>
        private void CheckIfAllValid()
        {
            Valid = ArePanTiltXLimitsValid()
                    && ArePanTiltYLimitsValid()
                    && AreZoomLimitsValid()
                    && IsTimeoutValid();
        }

        /// <summary>
        /// Both conditions must hold. The order check passes when a value is out of range, so a bad
        /// value is reported once, by the range rule.
        /// </summary>
        private bool ArePanTiltXLimitsValid()
        {
            return ArePanTiltXValuesWithinRange() && ArePanTiltXLimitsOrdered();
        }

        private bool ArePanTiltXValuesWithinRange()
        {
            return WithinRange(HasAbsolutePanTiltPositionSpace, PanTiltLimitXMin, appliedPanTiltRange?.XRange)
                   && WithinRange(HasAbsolutePanTiltPositionSpace, PanTiltLimitXMax, appliedPanTiltRange?.XRange);
        }

        /// <summary>
        /// Passes when there is no absolute pan/tilt space, since the limit fields are then not
        /// used for sending.
        /// </summary>
        private bool ArePanTiltXLimitsOrdered()
        {
            return !HasAbsolutePanTiltPositionSpace || CheckLimitOrder(PanTiltLimitXMin, PanTiltLimitXMax, appliedPanTiltRange?.XRange);
        }

        private bool ArePanTiltYLimitsValid()
        {
            return ArePanTiltYValuesWithinRange() && ArePanTiltYLimitsOrdered();
        }

        private bool ArePanTiltYValuesWithinRange()
        {
            return WithinRange(HasAbsolutePanTiltPositionSpace, PanTiltLimitYMin, appliedPanTiltRange?.YRange)
                   && WithinRange(HasAbsolutePanTiltPositionSpace, PanTiltLimitYMax, appliedPanTiltRange?.YRange);
        }

        private bool ArePanTiltYLimitsOrdered()
        {
            return !HasAbsolutePanTiltPositionSpace || CheckLimitOrder(PanTiltLimitYMin, PanTiltLimitYMax, appliedPanTiltRange?.YRange);
        }

        /// <summary>
        /// Zoom counterpart of the pan/tilt checks, over the single zoom range.
        /// </summary>
        private bool AreZoomLimitsValid()
        {
            return AreZoomValuesWithinRange() && AreZoomLimitsOrdered();
        }

        private bool AreZoomValuesWithinRange()
        {
            return WithinRange(HasAbsoluteZoomPositionSpace, ZoomLimitMin, appliedZoomRange?.XRange)
                   && WithinRange(HasAbsoluteZoomPositionSpace, ZoomLimitMax, appliedZoomRange?.XRange);
        }

        private bool AreZoomLimitsOrdered()
        {
            return !HasAbsoluteZoomPositionSpace || CheckLimitOrder(ZoomLimitMin, ZoomLimitMax, appliedZoomRange?.XRange);
        }

        /// <summary>
        /// Missing options give null bounds, which drops that side of the check; the text must
        /// still be a non-negative number.
        /// </summary>
        private bool IsTimeoutValid()
        {
            return CheckTimeout(DefaultPTZTimeout, configurationOptions?.PTZTimeoutMin, configurationOptions?.PTZTimeoutMax);
        }

        /// <summary>
        /// A null range means no space range is known, so any text passes. Otherwise the text must
        /// parse to a finite float inside the inclusive range: with range -1 to 1, "1" passes,
        /// while "1.5" and "abc" fail.
        /// </summary>
        private static bool CheckLimitValueWithinRange(string text, FloatRangeDto range)
        {
            if (range == null)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(text)
                || !float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out float value)
                || float.IsNaN(value)
                || float.IsInfinity(value))
            {
                return false;
            }

            return value >= range.Min && value <= range.Max;
        }

        /// <summary>
        /// When the device offers no space of this kind, the field is ignored and passes.
        /// </summary>
        private static bool WithinRange(bool hasSpace, string text, FloatRangeDto range)
        {
            return !hasSpace || CheckLimitValueWithinRange(text, range);
        }

        /// <summary>
        /// Defers to the range check: if either value fails it, or no range is known, this rule
        /// passes and leaves the error to the range rule. Only two in-range values are compared;
        /// for example, min "0.5" with max "-0.5" fails.
        /// </summary>
        private static bool CheckLimitOrder(string minText, string maxText, FloatRangeDto range)
        {
            if (!CheckLimitValueWithinRange(minText, range)
                || !CheckLimitValueWithinRange(maxText, range)
                || range == null)
            {
                return true;
            }

            // The parse results are not checked here because both texts already passed
            // CheckLimitValueWithinRange above.
            float.TryParse(minText, NumberStyles.Float, CultureInfo.CurrentCulture, out float minValue);
            float.TryParse(maxText, NumberStyles.Float, CultureInfo.CurrentCulture, out float maxValue);

            return minValue <= maxValue;
        }

        /// <summary>
        /// Requires a finite, non-negative number of seconds. Each device bound applies only if it
        /// parses as a duration, and a bound that does not parse is dropped instead of rejecting
        /// the input. For example, input "30" against max "PT10S" fails because 30 &gt; 10.
        /// </summary>
        private static bool CheckTimeout(string input, string minIso, string maxIso)
        {
            // The timeout limits are contributed by the device in ISO 8601 (xsd:duration) format, while the
            // settings dialog presents the timeout in seconds.
            if (!float.TryParse(input, NumberStyles.Float, CultureInfo.CurrentCulture, out float value)
                || float.IsNaN(value) || float.IsInfinity(value))
            {
                return false;
            }

            if (value < 0)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(minIso))
            {
                if (!TryParseIsoTimeout(minIso, out TimeSpan min))
                {
                    // Clearing the bound makes the comparison below skip it.
                    minIso = null;
                }

                if (!string.IsNullOrEmpty(minIso) && value < min.TotalSeconds)
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(maxIso))
            {
                if (!TryParseIsoTimeout(maxIso, out TimeSpan max))
                {
                    maxIso = null;
                }

                if (!string.IsNullOrEmpty(maxIso) && value > max.TotalSeconds)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Converts a device duration to seconds text for display; for example, "PT1M30S" gives
        /// "90". Empty or unparsable input gives an empty string, which then fails CheckTimeout if
        /// shown as the value.
        /// </summary>
        private static string IsoTimeoutToSeconds(string iso)
        {
            if (string.IsNullOrWhiteSpace(iso))
            {
                return string.Empty;
            }

            // TryParseIsoTimeout already handles format errors; this catch logs any other
            // non-fatal exception and falls back to an empty string.
            try
            {
                if (!TryParseIsoTimeout(iso, out TimeSpan timeSpan))
                {
                    return string.Empty;
                }

                return timeSpan.TotalSeconds.ToString("G", CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to parse ISO 8601 PTZ timeout '{0}'. {1}", iso, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Parses an ISO 8601 (xsd:duration) timeout value as contributed by the device.
        /// </summary>
        private static bool TryParseIsoTimeout(string iso, out TimeSpan timeSpan)
        {
            // Assigned first so the out value is defined on every false return.
            timeSpan = TimeSpan.Zero;

            if (string.IsNullOrWhiteSpace(iso))
            {
                return false;
            }

            try
            {
                // XmlConvert follows the xsd:duration lexical form: "PT10S" is 10 seconds, while a
                // bare "10" throws FormatException.
                timeSpan = XmlConvert.ToTimeSpan(iso);
                return true;
            }
            catch (FormatException ex)
            {
                Log.Warn("Failed to parse ISO 8601 PTZ timeout '{0}'. {1}", iso, ex);
                return false;
            }
        }

        /// <summary>
        /// Reverse of IsoTimeoutToSeconds for sending; for example, "90" gives "PT1M30S" and "1.5"
        /// gives "PT1.5S". Empty, unparsable, non-finite or negative text gives null.
        /// </summary>
        private static string SecondsToIsoTimeout(string seconds)
        {
            if (string.IsNullOrWhiteSpace(seconds))
            {
                return null;
            }

            if (!float.TryParse(seconds, NumberStyles.Float, CultureInfo.CurrentCulture, out float value)
                || float.IsNaN(value) || float.IsInfinity(value))
            {
                return null;
            }

            if (value < 0)
            {
                return null;
            }

            return XmlConvert.ToString(TimeSpan.FromSeconds(value));
        }

        /// <summary>
        /// Loads the options and configuration, builds the label lists and presence flags, then
        /// selects spaces and fills the fields. A failed fetch or missing options set Valid to
        /// false and return before any list is built.
        /// </summary>
        private async Task InitializeRangesAsync(PtzConfigurationWithOptionsDto preloadedConfiguration = null)
        {
            PtzConfigurationWithOptionsDto ptzConfiguration;
            if (preloadedConfiguration != null)
            {
                ptzConfiguration = preloadedConfiguration;
            }
            else
            {
                try
                {
                    ptzConfiguration = await onvifPtzService.TryGetConfigurationOptionsAsync(camera, CancellationToken.None);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn("Failed to fetch ONVIF PTZ configuration options for camera {0}. {1}", camera, ex);
                    Valid = false;
                    return;
                }
            }

            // A null result from the service leaves both null and is handled as missing options
            // below.
            configurationOptions = ptzConfiguration?.PtzConfigurationOptions;
            Configuration = ptzConfiguration?.PtzConfiguration;

            PtzConfigurationOptionsDto options = configurationOptions;
            if (options == null)
            {
                Log.Warn("No ONVIF PTZ configuration options returned for camera {0}", camera);
                Valid = false;
                return;
            }

            // The suffix tells ToOptionLabel which category word to strip from each label.
            AbsolutePanTiltPositionSpaceOptions = ToOptionLabels(options.AbsolutePanTiltPositionSpace, "Position");
            AbsoluteZoomPositionSpaceOptions = ToOptionLabels(options.AbsoluteZoomPositionSpace, "Position");
            RelativePanTiltTranslationSpaceOptions = ToOptionLabels(options.RelativePanTiltTranslationSpace, "Translation");
            RelativeZoomTranslationSpaceOptions = ToOptionLabels(options.RelativeZoomTranslationSpace, "Translation");
            ContinuousPanTiltVelocitySpaceOptions = ToOptionLabels(options.ContinuousPanTiltVelocitySpace, "Velocity");
            ContinuousZoomVelocitySpaceOptions = ToOptionLabels(options.ContinuousZoomVelocitySpace, "Velocity");
            PanTiltSpeedSpaceOptions = ToOptionLabels(options.PanTiltSpeedSpace, "Speed");
            ZoomSpeedSpaceOptions = ToOptionLabels(options.ZoomSpeedSpace, "Speed");

            // A kind with no spaces gets an empty list and a false flag, which also makes its
            // limits skip validation.
            HasAbsolutePanTiltPositionSpace = AbsolutePanTiltPositionSpaceOptions.Count > 0;
            HasAbsoluteZoomPositionSpace = AbsoluteZoomPositionSpaceOptions.Count > 0;
            HasRelativePanTiltTranslationSpace = RelativePanTiltTranslationSpaceOptions.Count > 0;
            HasRelativeZoomTranslationSpace = RelativeZoomTranslationSpaceOptions.Count > 0;
            HasContinuousPanTiltVelocitySpace = ContinuousPanTiltVelocitySpaceOptions.Count > 0;
            HasContinuousZoomVelocitySpace = ContinuousZoomVelocitySpaceOptions.Count > 0;
            HasPanTiltSpeedSpace = PanTiltSpeedSpaceOptions.Count > 0;
            HasZoomSpeedSpace = ZoomSpeedSpaceOptions.Count > 0;

            // Range text is built only if at least one bound converts, and a missing side stays
            // blank; for example, only max "PT1M" gives " – 60 seconds".
            if (!string.IsNullOrEmpty(options.PTZTimeoutMin) || !string.IsNullOrEmpty(options.PTZTimeoutMax))
            {
                string minSeconds = IsoTimeoutToSeconds(options.PTZTimeoutMin);
                string maxSeconds = IsoTimeoutToSeconds(options.PTZTimeoutMax);
                if (!string.IsNullOrEmpty(minSeconds) || !string.IsNullOrEmpty(maxSeconds))
                {
                    // The ONVIF timeout range limits represent a delta time (duration)
                    PTZTimeoutRange = minSeconds + " – " + maxSeconds + " seconds";
                }
            }

            // The selections and field values set below must not count as user edits; finally
            // restores tracking even if applying throws.
            suppressChangeTracking = true;
            try
            {
                // Defaults come first, so each absolute selection starts with no previous range
                // and its limits are set to the first space's full range. ApplyConfiguration then
                // switches to the configured space, rescaling those values, and overwrites them
                // with the configured limits when present.
                InitializeDefaultSelections();
                ApplyConfiguration(options, Configuration);
            }
            finally
            {
                suppressChangeTracking = false;
            }

            // Clears the edit flag and refreshes CanSend, so the dialog opens with nothing to
            // send.
            hasChanges = false;
            OnPropertyChanged(nameof(CanSend));
        }

        /// <summary>
        /// Picks the first label of each list, or null for an empty list; each setter runs its side
        /// effects, so the absolute ranges are applied here as well.
        /// </summary>
        private void InitializeDefaultSelections()
        {
            SelectedAbsolutePanTiltPositionSpace = FirstOption(AbsolutePanTiltPositionSpaceOptions);
            SelectedAbsoluteZoomPositionSpace = FirstOption(AbsoluteZoomPositionSpaceOptions);
            SelectedRelativePanTiltTranslationSpace = FirstOption(RelativePanTiltTranslationSpaceOptions);
            SelectedRelativeZoomTranslationSpace = FirstOption(RelativeZoomTranslationSpaceOptions);
            SelectedContinuousPanTiltVelocitySpace = FirstOption(ContinuousPanTiltVelocitySpaceOptions);
            SelectedContinuousZoomVelocitySpace = FirstOption(ContinuousZoomVelocitySpaceOptions);
            SelectedPanTiltSpeedSpace = FirstOption(PanTiltSpeedSpaceOptions);
            SelectedZoomSpeedSpace = FirstOption(ZoomSpeedSpaceOptions);
        }

        /// <summary>
        /// Makes the selected absolute pan/tilt space the applied range; a space lacking either
        /// axis range is ignored and the previous range stays. The four limits are rescaled from
        /// the old range to the new one, or set to the new range's bounds when there was no old
        /// range.
        /// </summary>
        private void UpdateAbsolutePanTiltRange()
        {
            Space2DDescriptionDto newRange = SelectedSpace2D(AbsolutePanTiltPositionSpaceOptions, SelectedAbsolutePanTiltPositionSpace, configurationOptions?.AbsolutePanTiltPositionSpace);
            if (newRange?.XRange == null || newRange.YRange == null)
            {
                return;
            }

            // The previous range is kept only as the source for rescaling.
            Space2DDescriptionDto oldRange = appliedPanTiltRange;
            appliedPanTiltRange = newRange;

            // Min limits default to the range minimum and max limits to the maximum, so the first
            // selection covers the whole space.
            RemapLimitDisplay(ref panTiltLimitXMinValue, nameof(PanTiltLimitXMin), oldRange?.XRange, newRange.XRange, newRange.XRange.Min);
            RemapLimitDisplay(ref panTiltLimitXMaxValue, nameof(PanTiltLimitXMax), oldRange?.XRange, newRange.XRange, newRange.XRange.Max);
            RemapLimitDisplay(ref panTiltLimitYMinValue, nameof(PanTiltLimitYMin), oldRange?.YRange, newRange.YRange, newRange.YRange.Min);
            RemapLimitDisplay(ref panTiltLimitYMaxValue, nameof(PanTiltLimitYMax), oldRange?.YRange, newRange.YRange, newRange.YRange.Max);

            PanTiltLimitXRange = ToRangeDisplayString(newRange.XRange);
            PanTiltLimitYRange = ToRangeDisplayString(newRange.YRange);

            // Runs after the new range is applied, so the rescaled values are checked against it.
            CheckIfAllValid();
        }

        /// <summary>
        /// Zoom version of UpdateAbsolutePanTiltRange, with one axis and two limit fields.
        /// </summary>
        private void UpdateAbsoluteZoomRange()
        {
            Space1DDescriptionDto newRange = SelectedSpace1D(AbsoluteZoomPositionSpaceOptions, SelectedAbsoluteZoomPositionSpace, configurationOptions?.AbsoluteZoomPositionSpace);
            if (newRange?.XRange == null)
            {
                return;
            }

            Space1DDescriptionDto oldRange = appliedZoomRange;
            appliedZoomRange = newRange;

            RemapLimitDisplay(ref zoomLimitMinValue, nameof(ZoomLimitMin), oldRange?.XRange, newRange.XRange, newRange.XRange.Min);
            RemapLimitDisplay(ref zoomLimitMaxValue, nameof(ZoomLimitMax), oldRange?.XRange, newRange.XRange, newRange.XRange.Max);

            ZoomLimitRange = ToRangeDisplayString(newRange.XRange);

            CheckIfAllValid();
        }

        /// <summary>
        /// Keeps the value's relative position. From -1..1 to 0..360, 0 sits at 0.5 and maps to
        /// 180, and -1 maps to 0. With no source range, or a zero-width source where the position
        /// is undefined, the default is returned; toRange must not be null.
        /// </summary>
        private static float RemapFloat(float value, FloatRangeDto fromRange, FloatRangeDto toRange, float defaultValue)
        {
            if (fromRange == null)
            {
                return defaultValue;
            }

            float fromSpan = fromRange.Max - fromRange.Min;
            if (fromSpan.Equals(0f))
            {
                return defaultValue;
            }

            float relative = (value - fromRange.Min) / fromSpan;
            return toRange.Min + (relative * (toRange.Max - toRange.Min));
        }

        /// <summary>
        /// When an old range exists and the field's text is not a finite number, the field is left
        /// alone so the user's entry and its error stay visible. Otherwise the backing float, which
        /// is the last parsed value rather than necessarily the shown text, is rescaled and written
        /// back as rounded text.
        /// </summary>
        private void RemapLimitDisplay(ref float backingField, string propertyName, FloatRangeDto fromRange, FloatRangeDto toRange, float defaultValue)
        {
            string displayedText = Get<string>(propertyName);
            if (fromRange != null && (!float.TryParse(displayedText, NumberStyles.Float, CultureInfo.CurrentCulture, out float current) || float.IsNaN(current) || float.IsInfinity(current)))
            {
                return;
            }

            backingField = RemapFloat(backingField, fromRange, toRange, defaultValue);
            // Written through Set with the property name rather than through the property, so this
            // class's setter logic (parsing, validation, edit tracking) does not run; the caller
            // validates once afterwards.
            Set(ToDisplayString(backingField), propertyName);
        }

        /// <summary>
        /// Rounds to two decimals for display only; for example, 0.12345 shows as 0.12 with the
        /// culture's separator. The unrounded number stays in the backing field and is what gets
        /// sent.
        /// </summary>
        private static string ToDisplayString(float value)
        {
            return ((float)Math.Round(value, 2)).ToString("G", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// For example, a range -1 to 1 gives "-1 to 1"; a null range gives an empty string.
        /// </summary>
        private static string ToRangeDisplayString(FloatRangeDto range)
        {
            return range == null ? string.Empty : ToDisplayString(range.Min) + " to " + ToDisplayString(range.Max);
        }

        /// <summary>
        /// Returns null when the selection cannot be resolved to a position inside the array.
        /// </summary>
        private static Space2DDescriptionDto SelectedSpace2D(IReadOnlyList<string> options, string selectedOption, Space2DDescriptionDto[] spaces)
        {
            int index = SelectedSpaceIndex(options, selectedOption, spaces?.Length ?? 0);
            return index < 0 || spaces == null ? null : spaces[index];
        }

        private static Space1DDescriptionDto SelectedSpace1D(IReadOnlyList<string> options, string selectedOption, Space1DDescriptionDto[] spaces)
        {
            int index = SelectedSpaceIndex(options, selectedOption, spaces?.Length ?? 0);
            return index < 0 || spaces == null ? null : spaces[index];
        }

        /// <summary>
        /// Returns -1 when there are no spaces or no labels, or when the position lies beyond the
        /// spaces array. An empty or unknown selection falls back to 0. Duplicate labels resolve to
        /// their first occurrence: with options "Generic", "Generic", choosing the second still
        /// gives 0.
        /// </summary>
        private static int SelectedSpaceIndex(IReadOnlyList<string> options, string selectedOption, int spaceCount)
        {
            if (spaceCount == 0 || options == null)
            {
                return -1;
            }

            // Copied to a list because IReadOnlyList has no IndexOf.
            int index = string.IsNullOrEmpty(selectedOption) ? 0 : options.ToList().IndexOf(selectedOption);
            if (index < 0)
            {
                index = 0;
            }

            return index >= spaceCount ? -1 : index;
        }

        /// <summary>
        /// Selects each space by the configuration's default URIs, then loads the limits and
        /// timeout through the public setters, which parse them into the backing floats and
        /// validate. Pan/tilt limits are applied only when both axis ranges are present, and zoom
        /// limits only with a zoom range; otherwise the values from range selection remain.
        /// </summary>
        private void ApplyConfiguration(PtzConfigurationOptionsDto options, PtzConfigurationDto configuration)
        {
            if (options == null)
            {
                return;
            }

            // Selections come before limits, because selecting an absolute space rescales the
            // limit fields and would overwrite configured values set earlier.
            SelectedAbsolutePanTiltPositionSpace = ResolveSelection(AbsolutePanTiltPositionSpaceOptions, options.AbsolutePanTiltPositionSpace, configuration?.DefaultAbsolutePantTiltPositionSpace);
            SelectedAbsoluteZoomPositionSpace = ResolveSelection(AbsoluteZoomPositionSpaceOptions, options.AbsoluteZoomPositionSpace, configuration?.DefaultAbsoluteZoomPositionSpace);
            SelectedRelativePanTiltTranslationSpace = ResolveSelection(RelativePanTiltTranslationSpaceOptions, options.RelativePanTiltTranslationSpace, configuration?.DefaultRelativePanTiltTranslationSpace);
            SelectedRelativeZoomTranslationSpace = ResolveSelection(RelativeZoomTranslationSpaceOptions, options.RelativeZoomTranslationSpace, configuration?.DefaultRelativeZoomTranslationSpace);
            SelectedContinuousPanTiltVelocitySpace = ResolveSelection(ContinuousPanTiltVelocitySpaceOptions, options.ContinuousPanTiltVelocitySpace, configuration?.DefaultContinuousPanTiltVelocitySpace);
            SelectedContinuousZoomVelocitySpace = ResolveSelection(ContinuousZoomVelocitySpaceOptions, options.ContinuousZoomVelocitySpace, configuration?.DefaultContinuousZoomVelocitySpace);
            SelectedPanTiltSpeedSpace = ResolveSelection(PanTiltSpeedSpaceOptions, options.PanTiltSpeedSpace, configuration?.DefaultPanTiltSpeedSpace);
            SelectedZoomSpeedSpace = ResolveSelection(ZoomSpeedSpaceOptions, options.ZoomSpeedSpace, configuration?.DefaultZoomSpeedSpace);

            if (configuration?.PanTiltLimits is { XRange: { } xRange, YRange: { } yRange } panTiltLimits)
            {
                PanTiltLimitXMin = ToDisplayString(xRange.Min);
                PanTiltLimitXMax = ToDisplayString(xRange.Max);
                PanTiltLimitYMin = ToDisplayString(yRange.Min);
                PanTiltLimitYMax = ToDisplayString(yRange.Max);
            }

            if (configuration?.ZoomLimits?.XRange is { } zoomRange)
            {
                ZoomLimitMin = ToDisplayString(zoomRange.Min);
                ZoomLimitMax = ToDisplayString(zoomRange.Max);
            }

            if (!string.IsNullOrEmpty(configuration?.DefaultPTZTimeout))
            {
                // A duration that does not convert becomes an empty string, which the timeout rule
                // then rejects.
                DefaultPTZTimeout = IsoTimeoutToSeconds(configuration.DefaultPTZTimeout);
            }
        }

        /// <summary>
        /// Finds the space whose URI equals the configured one, ignoring case, and returns the
        /// label at the same position; only positions present in both lists are searched. Without a
        /// match it falls back to MatchSpaceOption.
        /// </summary>
        private static string ResolveSelection(IReadOnlyList<string> options, Space2DDescriptionDto[] spaces, string selectedSpaceUri)
        {
            if (options == null || options.Count == 0)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(selectedSpaceUri) && spaces != null)
            {
                int count = Math.Min(options.Count, spaces.Length);
                for (int index = 0; index < count; index++)
                {
                    if (string.Equals(spaces[index]?.URI, selectedSpaceUri, StringComparison.OrdinalIgnoreCase))
                    {
                        return options[index];
                    }
                }
            }

            return MatchSpaceOption(options, selectedSpaceUri);
        }

        /// <summary>
        /// Same lookup for one-dimensional spaces.
        /// </summary>
        private static string ResolveSelection(IReadOnlyList<string> options, Space1DDescriptionDto[] spaces, string selectedSpaceUri)
        {
            if (options == null || options.Count == 0)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(selectedSpaceUri) && spaces != null)
            {
                int count = Math.Min(options.Count, spaces.Length);
                for (int index = 0; index < count; index++)
                {
                    if (string.Equals(spaces[index]?.URI, selectedSpaceUri, StringComparison.OrdinalIgnoreCase))
                    {
                        return options[index];
                    }
                }
            }

            return MatchSpaceOption(options, selectedSpaceUri);
        }

        private static string FirstOption(IReadOnlyList<string> options)
        {
            return options != null && options.Count > 0 ? options[0] : null;
        }

        /// <summary>
        /// Derives a short UI label for each ONVIF space based on its URI. Falls back to a generic
        /// "Space N" label when nothing meaningful can be extracted.
        /// </summary>
        private static IReadOnlyList<string> ToOptionLabels(Space2DDescriptionDto[] spaces, string categorySuffix)
        {
            // A null array gives an empty list, which later makes the matching presence flag
            // false.
            if (spaces == null)
            {
                return new List<string>();
            }

            // One label per element, in order, so label positions line up with array positions;
            // null elements get a "Space N" label.
            return spaces.Select((space, index) => ToOptionLabel(space?.URI, index, categorySuffix)).ToList();
        }

        /// <summary>
        /// One-dimensional counterpart with the same positional guarantee.
        /// </summary>
        private static IReadOnlyList<string> ToOptionLabels(Space1DDescriptionDto[] spaces, string categorySuffix)
        {
            if (spaces == null)
            {
                return new List<string>();
            }

            return spaces.Select((space, index) => ToOptionLabel(space?.URI, index, categorySuffix)).ToList();
        }

        /// <summary>
        /// Takes the text after the last '/', then strips a trailing "Space" and then the category
        /// word, both ignoring case. For "a/b/GenericTranslationSpace" with suffix "Translation"
        /// the label is "Generic". A URI ending in '/' keeps the whole URI, and an empty result
        /// becomes "Space N" with N counted from 1.
        /// </summary>
        private static string ToOptionLabel(string uri, int index, string categorySuffix)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return string.Format(CultureInfo.CurrentCulture, "Space {0}", index + 1);
            }

            int lastSeparator = uri.LastIndexOf('/');
            string label = lastSeparator >= 0 && lastSeparator < uri.Length - 1 ? uri.Substring(lastSeparator + 1) : uri;

            if (label.EndsWith("Space", StringComparison.OrdinalIgnoreCase))
            {
                label = label.Substring(0, label.Length - "Space".Length);
            }

            if (!string.IsNullOrEmpty(categorySuffix) && label.EndsWith(categorySuffix, StringComparison.OrdinalIgnoreCase))
            {
                label = label.Substring(0, label.Length - categorySuffix.Length);
            }

            return !string.IsNullOrEmpty(label)
                ? label
                : string.Format(CultureInfo.CurrentCulture, "Space {0}", index + 1);
        }

        /// <summary>
        /// Null for an unresolved (-1) or out-of-range index, or a null element.
        /// </summary>
        private static string SelectedSpaceUri(Space2DDescriptionDto[] spaces, int selectedIndex)
        {
            return selectedIndex < 0 || spaces == null || selectedIndex >= spaces.Length ? null : spaces[selectedIndex]?.URI;
        }

        private static string SelectedSpaceUri(Space1DDescriptionDto[] spaces, int selectedIndex)
        {
            return selectedIndex < 0 || spaces == null || selectedIndex >= spaces.Length ? null : spaces[selectedIndex]?.URI;
        }

        /// <summary>
        /// Used when no URI matches exactly. A URI containing "Spherical" or "Degree" picks the
        /// second label when there are at least two; anything else, including an empty URI, picks
        /// the first.
        /// </summary>
        private static string MatchSpaceOption(IReadOnlyList<string> options, string spaceUri)
        {
            if (options == null || options.Count == 0)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(spaceUri) && options.Count > 1 &&
                (spaceUri.Contains("Spherical", StringComparison.OrdinalIgnoreCase)
                    || spaceUri.Contains("Degree", StringComparison.OrdinalIgnoreCase)))
            {
                return options[1];
            }

            return options[0];
        }

        /// <summary>
        /// Closes through the owner found from View; without an owner it only logs.
        /// </summary>
        private void CloseDialog()
        {
            Log.Info("ControlEvent - Close window pressed");
            var dialogHandler = View.FindOwner();
            if (dialogHandler == null)
            {
                Log.Warn("Failed to close dialog. Owner couldn't be found");
                return;
            }

            dialogHandler.Close();
        }

        /// <summary>
        /// Raises CanSend only on the first user edit. Later edits, and programmatic sets made
        /// while loading, return early.
        /// </summary>
        private void NotifyEditablePropertyChanged()
        {
            if (suppressChangeTracking || hasChanges)
            {
                return;
            }

            hasChanges = true;
            OnPropertyChanged(nameof(CanSend));
        }
    }
}
