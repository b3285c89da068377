/*
 * Provide-specific wizard state: the shared base state plus the skip-if-unverifiable flag set by
 * the device action list page.
 */
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard
{
    internal class WizardState : WizardStateBase
    {
        public WizardState (IDeviceCache deviceCache) : base (deviceCache)
        {

        }

        public bool SkipUpdateIfCredentialsCannotBeVerified { get; set; }
    }
}
