/*
 * Backs the ONVIF focus control of a camera. The constructor lists only the focus modes present in
 * the camera's move options and picks absolute, continuous or relative in that order of
 * preference. Choosing a mode sets exactly one of three selection flags. SetOnvifFocus reads these
 * flags to decide how the parsed command parameter and the typed position are sent to the PTZ
 * service. Autofocus and stop go to the service directly, and every service call is started
 * without awaiting, with CrashOnFaulted attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Properties;
using WindowsClientApi.VideoSourceHandling.Onvif;

namespace Client.Views.Cameras.Modules.Live.Private.Onvif {
    public class OnvifFocusControlViewModel : ViewModelBase, IOnvifFocusControlViewModel {

        private const float DefaultRelativeSpeed = 1f;
        /// <summary>
        /// Absolute positions are valid only within 0 to 100 inclusive, and this range text is
        /// shown when absolute mode is chosen.
        /// </summary>
        private const float AbsoluteLowerRange = 0f;
        private const float AbsoluteUpperRange = 100f;
        private readonly IOnvifPtzService onvifPtzService;

        public OnvifFocusControlViewModel(IOnvifPtzService onvifPtzService, MoveOptions20Dto focusOptions, CameraModel camera) {
            this.onvifPtzService = onvifPtzService;
            Camera = camera;

            // Modes are added only for options the camera reports. When none are present the list
            // is empty, no mode is selected and SetOnvifFocus does nothing.
            var focusModesList = new List<string>();
            if (focusOptions.AbsoluteFocusOptions != null) {
                focusModesList.Add(Resources.Absolute);
            }

            if (focusOptions.ContinuousFocusOptions != null) {
                focusModesList.Add(Resources.Continuous);
            }

            if (focusOptions.RelativeFocusOptions != null) {
                focusModesList.Add(Resources.Relative);
            }

            OnvifFocusModes = new ObservableCollection<string>(focusModesList);
            SetFocusCommand = new RelayCommand(SetOnvifFocus);
            SetAutofocusCommand = new RelayCommand(SetOnvifAutofocus);
            StopFocusCommand = new RelayCommand(StopOnvifFocus);

            //Set default focus mode to Absolute if it is supported
            if (OnvifFocusModes.Contains(Resources.Absolute)) {
                SelectedFocusMode = Resources.Absolute;
            } else if (OnvifFocusModes.Contains(Resources.Continuous)) {
                SelectedFocusMode = Resources.Continuous;
            } else if (OnvifFocusModes.Contains(Resources.Relative)) {
                SelectedFocusMode = Resources.Relative;
            }

            // Starts as valid even though no position has been entered yet.
            ValidPosition = true;
        }

        public ICommand SetFocusCommand { get; private set; }
        public ICommand SetAutofocusCommand { get; private set; }
        public ICommand StopFocusCommand { get; private set; }

        public CameraModel Camera { get; set; }

        //ObservableCollection of ONVIF Focus Movement Modes
        public ObservableCollection<string> OnvifFocusModes { get; set; }

        public string SelectedFocusMode {
            get => Get<string>();
            set {
                Set(value);
                // The comparison is against the localized mode names held in the list. Only
                // absolute mode fills PositionRange; the other modes leave the previous range text
                // in place.
                if (value.Equals(Resources.Absolute, StringComparison.InvariantCulture)) {
                    AbsoluteSelected = true;
                    ContinuousSelected = false;
                    RelativeSelected = false;
                    PositionRange = AppendStrings(AbsoluteLowerRange, AbsoluteUpperRange);
                } else if (value.Equals(Resources.Continuous, StringComparison.InvariantCulture)) {
                    AbsoluteSelected = false;
                    ContinuousSelected = true;
                    RelativeSelected = false;
                } else if (value.Equals(Resources.Relative, StringComparison.InvariantCulture)) {
                    AbsoluteSelected = false;
                    ContinuousSelected = false;
                    RelativeSelected = true;
                }
            }
        }

        public bool AbsoluteSelected {
            get => Get<bool>();
            set {
                Set(value);
                OnPropertyChanged();
            }
        }
        public bool ContinuousSelected {
            get => Get<bool>();
            set {
                Set(value);
                OnPropertyChanged();
            }
        }
        public bool RelativeSelected {
            get => Get<bool>();
            set {
                Set(value);
                OnPropertyChanged();
            }
        }
        public string Position {
            get => Get<string>();
            set {
                Set(value);
                // Validity is recomputed on every edit: "42.5" is valid, while "100.5", "-1" or
                // non-numeric text is not.
                ValidPosition = CheckIfValid(value);
            }
        }

        public string PositionRange {
            get => Get<string>();
            set => Set(value);
        }

        public bool ValidPosition {
            get => Get<bool>();
            set {
                Set(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The parameter is a speed string parsed with invariant culture. Absolute mode sends the
        /// typed position with the lower bound as the second value, and skips the call if the
        /// position does not parse. Continuous mode sends the lower bound and the speed. Relative
        /// mode scales the speed down by 10000, so "500" becomes a step of 0.05 sent with speed 1.
        /// </summary>
        private void SetOnvifFocus(object parameter) {
            var speed = float.Parse((string)parameter, CultureInfo.InvariantCulture);

            if (AbsoluteSelected) {
                if (TryParseFloat(Position, out var position)) {
                    onvifPtzService.TryFocusAsync(Camera, position, AbsoluteLowerRange, SelectedFocusMode, System.Threading.CancellationToken.None).CrashOnFaulted();
                }
            } else if (ContinuousSelected) {
                onvifPtzService.TryFocusAsync(Camera, AbsoluteLowerRange, speed, SelectedFocusMode, System.Threading.CancellationToken.None).CrashOnFaulted();
            } else if (RelativeSelected) {
                var absoluteSpeed = speed / 10000;
                onvifPtzService.TryFocusAsync(Camera, absoluteSpeed, DefaultRelativeSpeed, SelectedFocusMode, System.Threading.CancellationToken.None).CrashOnFaulted();
            }
        }

        private void SetOnvifAutofocus(object parameter) => onvifPtzService.TryAutofocusAsync(Camera, System.Threading.CancellationToken.None).CrashOnFaulted();

        private void StopOnvifFocus() => onvifPtzService.TryStopFocusAsync(Camera, System.Threading.CancellationToken.None).CrashOnFaulted();

        /// <summary>
        /// Invariant culture keeps the decimal point fixed when numbers are parsed or formatted,
        /// while the range text itself is formatted with the current culture.
        /// </summary>
        private static string ToString(float value) => value.ToString(CultureInfo.InvariantCulture);
        private static bool TryParseFloat(string input, out float output) => float.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out output);
        private static string AppendStrings(float min, float max) => string.Format(CultureInfo.CurrentCulture, Resources.CoordinateRange_Format, ToString(min), ToString(max));

        /// <summary>
        /// Both bounds are inclusive, so 0 and 100 pass.
        /// </summary>
        private bool CheckIfValid(string input) => TryParseFloat(input, out var result) && result <= AbsoluteUpperRange && result >= AbsoluteLowerRange;
    }
}
