/*
 * Backs the quick-configuration wizard page where the user picks continuous, motion and
 * object-detection recording, plus the notification and alarm options, for cameras the wizard has
 * just added. ApplyWizardDataToPageAsync runs when the page is entered. It narrows the added
 * cameras, skips the page when none remain, loads defaults from UserSettings, derives the support
 * and hint flags, and collects a motion configuration page for each motion-capable camera. The
 * choice setters write through to UserSettings and recompute the object-only warning, which
 * OnNavigatingToNextAsync turns into a Yes/No confirmation. The two edit commands open either a
 * motion dialog over the collected pages or a per-camera object detection web dialog.
 * AppendToWizardData adds nothing to the wizard state, so the choices leave this page only through
 * UserSettings.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.Net;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.AoaSettings;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Configuration.Cameras.MotionDetection;
using Client.Configuration.Storage.Management.StorageIdentity;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Quick
{
    /// <summary>
    /// Wizard page view model for recording methods; its state is rebuilt on every
    /// ApplyWizardDataToPageAsync call, and the edit commands read the camera lists that call
    /// leaves behind.
    /// </summary>
    internal class RecordingMethodsViewModel : WizardPageViewModelBase<WizardState>, IRecordingMethodsViewModel
    {
        private readonly IStorageIdentityService storageIdentityService;
        private readonly IViewService viewService;
        private readonly IMotionDetectionVersionChecker motionDetectionVersionChecker;
        private readonly IAnalyticscgFacade analyticscgFacade;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade;
        private readonly AoaSettingsWebViewModelFactoryHandler aoaSettingsWebViewModelFactory;
        /// <summary>
        /// Cameras this page configures, set by ApplyWizardDataToPageAsync; it stays null until
        /// that call runs, and EditObjectDetectionSettingsAsync iterates it.
        /// </summary>
        private IList<IDiscoveredDeviceViewModel> addedCameras;
        /// <summary>
        /// One entry per motion-capable added camera found in the camera cache, paired with the
        /// page returned by the facade; it is empty when no camera supports motion.
        /// </summary>
        private IList<(CameraModel camera, IMotionDetectionConfigurationPageDto configPage)> cameraAndMotionConfigurationPages;

        /// <summary>
        /// Receives each recording and notification choice from the property setters, and supplies
        /// the starting values when the page is applied.
        /// </summary>
        public IDefaultCameraConfigurationUserSettings UserSettings { get; }

        public ICommand EditMotionSettingsCommand { get; }

        public ICommand EditObjectDetectionSettingsCommand { get; }

        public IDictionary<string, RecordingType> RecordingTypes
        {
            get => Get<IDictionary<string, RecordingType>>();
            set => Set(value);
        }

        public bool IsMotionSupported
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Drives the CanExecute of EditMotionSettingsCommand.
        /// </summary>
        public bool IsMotionConfigurationEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsObjectLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Drives the CanExecute of EditObjectDetectionSettingsCommand and decides whether
        /// UseObjectRecording is written to UserSettings.
        /// </summary>
        public bool IsObjectSupported
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsMultiConfigWithVmd
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Continuous recording is written to UserSettings unconditionally, unlike the motion and
        /// object setters below.
        /// </summary>
        public bool UseContinuousRecording
        {
            get => Get<bool>();
            set
            {
                UserSettings.UseContinuousRecording = value;
                // Set must run before the warning line, because that line reads
                // UseContinuousRecording back through the getter.
                Set(value);

                // Warning only for object-only recording: object true with motion and continuous
                // both false gives true, and turning either of the other two on gives false.
                IsObjectWarningTextShown = UseObjectRecording && !UseMotionRecording && !UseContinuousRecording;
            }
        }

        public bool UseMotionRecording
        {
            get => Get<bool>();
            set
            {
                // If no added camera supports motion, the stored preference is left alone. For
                // example, a stored true survives a batch where the page forces UseMotionRecording
                // to false.
                if (IsMotionSupported)
                {
                    UserSettings.UseMotionRecording = value;
                }

                Set(value);

                IsObjectWarningTextShown = UseObjectRecording && !UseMotionRecording && !UseContinuousRecording;
            }
        }

        public bool UseObjectRecording
        {
            get => Get<bool>();
            set
            {
                // Same guard as motion: an unsupported batch sets the page value to false without
                // clearing the stored object-recording preference.
                if (IsObjectSupported)
                {
                    UserSettings.UseObjectRecording = value;
                }

                Set(value);

                IsObjectWarningTextShown = UseObjectRecording && !UseMotionRecording && !UseContinuousRecording;
            }
        }

        /// <summary>
        /// The four notification and alarm setters write through unconditionally, whatever the
        /// camera support.
        /// </summary>
        public bool UseMotionMobileNotification
        {
            get => Get<bool>();
            set
            {
                UserSettings.UseMotionMobileNotification = value;
                Set(value);
            }
        }

        public bool UseMotionRaiseAlarm
        {
            get => Get<bool>();
            set
            {
                UserSettings.UseMotionRaiseAlarm = value;
                Set(value);
            }
        }

        public bool UseObjectMobileNotification
        {
            get => Get<bool>();
            set
            {
                UserSettings.UseObjectMobileNotification = value;
                Set(value);
            }
        }

        public bool UseObjectRaiseAlarm
        {
            get => Get<bool>();
            set
            {
                UserSettings.UseObjectRaiseAlarm = value;
                Set(value);
            }
        }

        public bool IsSiteDesignerTextShown
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsMotionNotSupportedTextShown
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsObjectNotSupportedTextShown
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsVmdMultiConfigurationTextShown
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// When true on Next, OnNavigatingToNextAsync asks the user to confirm before leaving the
        /// page.
        /// </summary>
        public bool IsObjectWarningTextShown
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override string Title => Properties.Resources.QuickConfigurationViewModel_Title;

        public override string TelemetryName => UserInteractionTelemetryResources.QuickConfiguration;

        /// <summary>
        /// Navigation to the next page is allowed only when the base Validate() passes.
        /// </summary>
        public override bool CanNavigateToNext => Validate();

        public override WizardNextButtonText NextButtonText => WizardNextButtonText.Next;

        public struct Storage
        {
            public string DisplayName { get; set; }
            public StorageIdentityDto StorageIdentityDto;
        }

        public RecordingMethodsViewModel(IStorageIdentityService storageIdentityService,
                                         IViewService viewService,
                                         IMotionDetectionVersionChecker motionDetectionVersionChecker,
                                         IAnalyticscgFacade analyticscgFacade,
                                         IDefaultCameraConfigurationUserSettings userSettings,
                                         ICameraCacheService cameraCacheService,
                                         IMotionDetectionConfigurationPageFacade motionDetectionConfigurationPageFacade,
                                         AoaSettingsWebViewModelFactoryHandler aoaSettingsWebViewModelFactory)
        {
            this.storageIdentityService = storageIdentityService;
            this.viewService = viewService;
            this.motionDetectionVersionChecker = motionDetectionVersionChecker;
            this.analyticscgFacade = analyticscgFacade;
            this.aoaSettingsWebViewModelFactory = aoaSettingsWebViewModelFactory;
            UserSettings = userSettings;
            this.cameraCacheService = cameraCacheService;
            this.motionDetectionConfigurationPageFacade = motionDetectionConfigurationPageFacade;
            // CanExecute predicates read the flags at query time, so they follow the values set in
            // ApplyWizardDataToPageAsync.
            EditObjectDetectionSettingsCommand = new RelayCommandAsync(EditObjectDetectionSettingsAsync, () => IsObjectSupported);
            EditMotionSettingsCommand = new RelayCommandAsync(EditMotionSettingsAsync, () => IsMotionConfigurationEnabled);
            RecordingTypes = new Dictionary<string, RecordingType>();
        }

        /// <summary>
        /// Cancels navigation unless the user confirms the object-only warning; without the warning
        /// it defers to the base behaviour.
        /// </summary>
        public override Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
        {
            if (IsObjectWarningTextShown)
            {
                Log.Info("User prompted with object detection recording warning.");
                // The owner falls back to the application's main window when View is null or has
                // no owner; the box defaults to No.
                var result = viewService.ShowMessageBoxWithTelemetry(View?.FindOwner() ?? System.Windows.Application.Current.MainWindow,
                                                                     Properties.Resources.ConfigureRecordingMethod_OnlyObjectDetection_WarningText,
                                                                     Properties.Resources.ConfigureRecordingMethod_OnlyObjectDetection_WarningHeader,
                                                                     MessageBoxButton.YesNo,
                                                                     MessageBoxImage.Warning,
                                                                     MessageBoxResult.No,
                                                                     UserInteractionTelemetryResources.RecordingConfigurationNotRecommendedWarning);
                // Any answer other than Yes, including closing the box, keeps the user on this
                // page by returning false.
                if (result != MessageBoxResult.Yes)
                {
                    return Task.FromResult(false);
                }
            }

            return base.OnNavigatingToNextAsync(wizardState);
        }

        public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // Null-safe on both Result and AddedCameras; a missing list becomes an empty one,
            // which skips the page below.
            addedCameras = wizardState.Result?.AddedCameras?.ToList() ?? new List<IDiscoveredDeviceViewModel>();

            if (wizardState.IsSiteDesigner)
            {
                IsSiteDesignerTextShown = true;
                // In site-designer mode, only cameras whose SelectedSiteDesignerDevice is
                // NullDevice stay on this page.
                addedCameras = addedCameras.Where(c => c.SelectedSiteDesignerDevice == SiteDesignerDevice.NullDevice).ToList();
            }

            if (!addedCameras.Any())
            {
                // With no cameras left, the page is skipped and none of the flags below are
                // recomputed.
                IsSkipped = true;
                return;
            }

            IsSkipped = false;

            // These assignments go through the setters, so they also write the same values back
            // into UserSettings and recompute the warning from the current UseObjectRecording.
            UseContinuousRecording = UserSettings.UseContinuousRecording;
            UseMotionMobileNotification = UserSettings.UseMotionMobileNotification;
            UseMotionRaiseAlarm = UserSettings.UseMotionRaiseAlarm;
            UseObjectMobileNotification = UserSettings.UseObjectMobileNotification;
            UseObjectRaiseAlarm = UserSettings.UseObjectRaiseAlarm;

            // IsMotionSupported must be set before UseMotionRecording, because that setter's guard
            // reads it; otherwise a value from an earlier visit would decide the write-through.
            IsMotionSupported = addedCameras.Any(c => c.Device.SupportsMotion);
            UseMotionRecording = IsMotionSupported && UserSettings.UseMotionRecording;

            // Rebuilt on each visit, so entries never pile up across back-and-forth navigation.
            cameraAndMotionConfigurationPages = new List<(CameraModel camera, IMotionDetectionConfigurationPageDto configPage)>();
            if (IsMotionSupported)
            {
                try
                {
                    // The try surrounds the whole loop, so one exception, including one from
                    // .Value on a null CameraIdAfterAdd, ends collection for the remaining cameras
                    // but keeps the entries already added.
                    foreach (var cameraToConfigure in addedCameras.Where(c => c.Device.SupportsMotion))
                    {
                        var cameraIdAfterAdd = new CameraId(cameraToConfigure.CameraIdAfterAdd!.Value, cameraToConfigure.Device.ServerId);
                        var cameraModel = cameraCacheService.FindCamera(cameraIdAfterAdd);
                        // A camera missing from the cache gets no entry, so it can't be edited
                        // from the motion dialog.
                        if (cameraModel is null)
                        {
                            Log.Warn("Camera model not found for camera id {0}. Cannot open motion detection settings dialog for that specific camera.",
                                cameraIdAfterAdd);
                            continue;
                        }

                        var configPage = await motionDetectionConfigurationPageFacade.GetOrDefaultAsync((ServerIdDto)cameraModel.ServerId, cameraToConfigure.CameraIdAfterAdd!.Value);

                        cameraAndMotionConfigurationPages.Add((cameraModel, configPage));
                    }
                }
                catch (Exception exception)
                {
                    Log.Warn("Failed to get motion detection configuration page. Exception: {0}", exception);
                }
            }

            // Example: one page of any kind gives true; three non-external pages give false; one
            // external page among three gives true. An empty list gives false.
            IsMotionConfigurationEnabled = cameraAndMotionConfigurationPages.Any(c => c.configPage is ExternalMotionDetectionConfigurationPageDto ) ||
                                           cameraAndMotionConfigurationPages.Count == 1;

            // Example: three pages with at least one non-external page give true; a single page,
            // or an empty list, gives false.
            IsMultiConfigWithVmd = cameraAndMotionConfigurationPages.Any(c => c.configPage is not ExternalMotionDetectionConfigurationPageDto) &&
                                   cameraAndMotionConfigurationPages.Count > 1;

            IsObjectSupported = addedCameras.Any(c => c.Device.SupportsObjectDetection);
            // Set after IsObjectSupported, for the same guard-order reason as motion; this is also
            // the last recomputation of the object-only warning.
            UseObjectRecording = IsObjectSupported && UserSettings.UseObjectRecording;
            IsMotionNotSupportedTextShown = addedCameras.Any(c => !c.Device.SupportsMotion);
            IsObjectNotSupportedTextShown = addedCameras.Any(c => !c.Device.SupportsObjectDetection);
            // Example: two added cameras sharing one MAC address, where the first of the group
            // lacks multiple view areas, show the hint. A MAC address seen once never does.
            IsVmdMultiConfigurationTextShown = addedCameras.GroupBy(c => c.Device.MacAddress)
                                                           .Any(group => group.Count() > 1 && !group.First().HasMultipleViewAreas);
        }

        /// <summary>
        /// Nothing is written to the wizard state; the choices leave this page only through
        /// UserSettings.
        /// </summary>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction) { }

        /// <summary>
        /// Returns null on a CommunicationException so the caller can skip that camera; any other
        /// exception reaches the caller's catch.
        /// </summary>
        private async Task<Uri> GetObjectDetectionSettingsUriAsync(CameraIdDto cameraIdDto, CancellationToken cancellationToken)
        {
            try
            {
                return await analyticscgFacade.GetObjectDetectionSettingsUriSubPathAsync(cameraIdDto, cancellationToken);
            }
            catch (System.ServiceModel.CommunicationException comException)
            {
                Log.Warn(comException);
                return null;
            }
        }

        /// <summary>
        /// Gathers one dialog parameter per object-capable camera that is found in the cache and
        /// has a settings URI, then opens a single dialog for all of them.
        /// </summary>
        private async Task EditObjectDetectionSettingsAsync()
        {
            Log.Info($"ControlEvent - setup clicked");
            if (!IsObjectSupported)
            {
                return;
            }

            var owner = new WindowWrapper(View.FindOwner());

            var parameters = new List<AoaSettingsWebParameters>();

            try
            {
                // object detection settings need to be set individually on each camera
                foreach (var cameraToConfigure in addedCameras.Where(c => c.Device.SupportsObjectDetection))
                {
                    var cameraId = new CameraId(cameraToConfigure.CameraIdAfterAdd!.Value, cameraToConfigure.Device.ServerId);
                    var cameraModel = cameraCacheService.FindCamera(cameraId);

                    if (cameraModel == null)
                    {
                        Log.Warn("Camera model not found for camera id {0}. Cannot open object detection settings dialog for that specific camera.", cameraId);
                        continue;
                    }

                    // The dialog title uses the device name from the discovered device, not the
                    // name in the cached model.
                    var title = string.Format(CultureInfo.InvariantCulture, Properties.Resources.ObjectDetectionSettingsDialog_Title, cameraToConfigure.Device.Name);
                    var uri = await GetObjectDetectionSettingsUriAsync(DtoDOConverter.ConvertToCameraIdDto(cameraModel), CancellationToken.None);
                    if (uri != null)
                    {
                        var parameter = new AoaSettingsWebParameters(cameraModel, uri, title);
                        parameters.Add(parameter);
                    }
                }

                // Called even when parameters is empty; the dialog's bool result is ignored here.
                OpenAcapAoaConfigurationDialog(owner, parameters);
            }
            catch (Exception e)
            {
                // Any failure, whether during the lookups or in the dialog, is only logged, so the
                // command finishes without error.
                Log.Warn("Failed to open AOA settings web dialog. Exception: {0}", e);
            }
        }

        /// <summary>
        /// Opens the motion dialog over the pages collected in ApplyWizardDataToPageAsync; it
        /// passes a copy of the list and requests QualityLevel.Original.
        /// </summary>
        private async Task EditMotionSettingsAsync()
        {
            Log.Info($"ControlEvent - setup clicked");
            if (!IsMotionSupported)
            {
                return;
            }

            // The owner comes from View.FindOwner() directly, without the main-window fallback
            // used in OnNavigatingToNextAsync.
            var owner = new WindowWrapper(View.FindOwner());

            await motionDetectionVersionChecker.OpenMotionDetectionConfigurationDialogAsync(owner, cameraAndMotionConfigurationPages.ToList(), QualityLevel.Original);
        }

        /// <summary>
        /// Returns true only when the dialog returns true; false and null both give false.
        /// </summary>
        private bool OpenAcapAoaConfigurationDialog(IWindowWrapper ownerWindow, List<AoaSettingsWebParameters> parameters)
        {
            Log.Info($"ControlEvent - Showing the ACAP VMD dialog for AOA");
            // The factory delegate builds the dialog view model from the full parameter list, one
            // entry per camera.
            var viewModel = aoaSettingsWebViewModelFactory(parameters);
            var result = viewService.ShowDialog<AoaSettingsWebDialog>(ownerWindow.Window, viewModel);
            return result.GetValueOrDefault();
        }

        /// <summary>
        /// Decides from discovered-device data whether a camera can record to the recorder. It
        /// needs Event API mode, a non-empty embedded development version of at least 1.4, and a
        /// usable video encoding.
        /// </summary>
        private static bool CanUseTelvonexRecorderAsStorage(IDiscoveredDeviceViewModel device)
        {
            if (device.Device.ApiMode != ApiMode.Event || string.IsNullOrEmpty(device.Device.EmbeddedDevelopmentVersion))
            {
                return false;
            }

            // A null or empty encoding list passes this check; a non-empty list must contain H264,
            // H265 or MotionJpeg.
            if (device.Device.SupportedVideoEncodings != null &&
                device.Device.SupportedVideoEncodings.Any() &&
                !(device.Device.SupportedVideoEncodings.Contains(VideoEncoding.H264)
                  || device.Device.SupportedVideoEncodings.Contains(VideoEncoding.H265)
                  || device.Device.SupportedVideoEncodings.Contains(VideoEncoding.MotionJpeg)))
            {
                return false;
            }

            try
            {
                // The version is parsed as an invariant-culture float. For example, "1.5" gives
                // 1.5 and true, while "1.3" gives false.
                return float.Parse(device.Device.EmbeddedDevelopmentVersion, CultureInfo.InvariantCulture) >= 1.4f;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // A version that fails to parse, for example a non-numeric string, is logged and
                // treated as unsupported; fatal exceptions are not caught.
                Log.Info($"Failed to parse embedded development version: {device.Device.EmbeddedDevelopmentVersion} for {device.DisplayAddress}");
                return false;
            }
        }
    }
}
