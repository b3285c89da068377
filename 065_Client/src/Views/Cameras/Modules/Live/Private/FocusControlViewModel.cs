/*
 * Turns focus button presses into PTZ focus and autofocus calls for the camera assigned to Camera.
 * The calls run without being awaited; CrashOnFaulted handles a faulted task.
 */
using System.Globalization;
using System.Windows.Input;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using WindowsClientApi.VideoSourceHandling.Ptz;
using OnOff = WindowsClientApi.Video.Ptz.OnOff;
using Client.LiveView.Ptz.Private;
using IPtzService = Client.Common.UI.Controls.Streaming.Live.MechanicalPtz.IPtzService;

namespace Client.Views.Cameras.Modules.Live.Private
{
    /// <summary>
    /// Camera must be set before either command runs; FocusToolWindowViewModel assigns it in its
    /// constructor.
    /// </summary>
    public class FocusControlViewModel : ViewModelBase, IFocusControlViewModel
    {
        private readonly IPtzService ptzService;

        public FocusControlViewModel(IPtzService ptzService)
        {
            this.ptzService = ptzService;
            SetFocusCommand = new RelayCommand(SetFocus);
            SetAutofocusCommand = new RelayCommand(SetAutofocus);
        }

        public ICommand SetFocusCommand { get; private set; }

        public ICommand SetAutofocusCommand { get; private set; }

        public CameraModel Camera
        {
            get => Get<CameraModel>();
            set => Set(value);
        }

        /// <summary>
        /// The command parameter must be a string holding an integer in invariant format. For
        /// example, "-3" becomes -3 and is passed as the focus amount; a non-string parameter or
        /// non-numeric text makes the cast or parse throw.
        /// </summary>
        private void SetFocus(object parameter)
        {
            int amount = int.Parse((string)parameter, CultureInfo.InvariantCulture);
            ptzService.TryFocusAsync(Camera, amount).CrashOnFaulted();
        }

        /// <summary>
        /// The parameter is ignored, and autofocus is always switched on.
        /// </summary>
        private void SetAutofocus(object parameter)
        {
            ptzService.TryAutofocusAsync(Camera, OnOff.On).CrashOnFaulted();
        }
    }
}
