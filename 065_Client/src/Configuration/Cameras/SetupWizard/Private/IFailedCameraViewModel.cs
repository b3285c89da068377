/*
 * Read-only view model for a camera that failed, with its name, address, serial number and reason.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.UI.Mvvm;

    public interface IFailedCameraViewModel : IViewModelBase
    {
        string Name { get; }

        string IpAddress { get; }

        string SerialNumber { get; }

        string Reason { get; }
    }
}
