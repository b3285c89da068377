/*
 * Inputs for the setup wizard dialog: the target server and whether no camera is installed.
 */
namespace Client.Configuration.Cameras.SetupWizard
{
    using Telvonex.ClientCommunication.Servers;

    public interface ISetupWizardDialogParameters
    {
        ServerId ServerId { get; }

        bool NoCameraInstalled { get; }
    }
}
