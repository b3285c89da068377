/*
 * Provide-wizard device entry; adds nothing to DeviceActionDataBase.
 */
using Client.Management.DeviceCredentials.Shared.Wizard;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard
{
    internal class DeviceActionData : DeviceActionDataBase
    {
    }
}
