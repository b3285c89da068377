/*
 * Dialog holding an editable camera address and a flag for whether a host name is used.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.UI.Mvvm;

    public interface IAddCameraManuallyDialogViewModel : IDialogViewModelBase
    {
        string CameraAddress { get; set; }

        bool UseHostName { get; }
    }
}
