/*
 * Carries the target server, and whether that server has no cameras yet, into the setup wizard.
 * The one-argument constructor sets the flag to false, and the flag chooses the dialog title.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Cameras.SetupWizard
{
    internal class SetupWizardDialogParameters : ISetupWizardDialogParameters
    {
        public SetupWizardDialogParameters(ServerId serverId)
        {
            ServerId = serverId;
            NoCameraInstalled = false;

        }
        public SetupWizardDialogParameters(ServerId serverId, bool noCameraInstalled)
        {
            ServerId = serverId;
            NoCameraInstalled = noCameraInstalled;
        }

        public ServerId ServerId { get; private set; }

        public bool NoCameraInstalled { get; private set; }
    }
}
