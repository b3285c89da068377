/*
 * Dialog view model contract that holds a settable user name and password.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.SetupWizard.Private {
    public interface IAddCameraManuallyCredentialsDialogViewModel : IDialogViewModelBase {
        string UserName { get; set; }
        string Password { get; set; }
    }
}
