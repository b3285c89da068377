/*
 * Turns focus buttons into PTZ commands for the bound Camera. SetFocusCommand parses its command
 * parameter as an integer and sends it as a focus position, and SetAutofocusCommand switches
 * autofocus on and ignores its parameter. Camera has to be assigned before either command runs;
 * FocusToolWindowViewModel assigns it in its constructor.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;

namespace Client.Views.Cameras.Private.Modules.Live
{
    public class FocusControlViewModel : ViewModelBase, IFocusControlViewModel
    {
        private readonly IPtzCommandService ptzCommandService;

        public FocusControlViewModel(IPtzCommandService ptzCommandService)
        {
            this.ptzCommandService = ptzCommandService;

            SetFocusCommand = new RelayCommand(SetFocus);
            SetAutofocusCommand = new RelayCommand(SetAutofocus);
        }

        public ICommand SetFocusCommand { get; private set; }
        public ICommand SetAutofocusCommand { get; private set; }

        public CameraModel Camera { get => Get<CameraModel>(); set => Set(value); }

        private void SetFocus(object parameter)
        {
            // The parameter must be a string holding a decimal integer, such as "-50", which
            // becomes -50. The invariant culture keeps parsing independent of the user's locale. A
            // non-string parameter throws InvalidCastException, and non-numeric text throws
            // FormatException.
            int position = System.Int32.Parse((string)parameter, CultureInfo.InvariantCulture);
            ptzCommandService.Focus(Camera, position);
        }

        private void SetAutofocus(object parameter)
        {
            ptzCommandService.Autofocus(Camera, WindowsClientApi.Video.Ptz.OnOff.On);
        }
    }
}
