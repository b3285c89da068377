/*
 * Dialog holding an editable network path and read-only drive info data.
 */
using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.UI.Mvvm;

    public interface IAddNetworkDiskDialogViewModel : IDialogViewModelBase
    {
        string NetworkPath { get; set; }

        DriveInfoData DriveInfoData { get; }
    }
}
