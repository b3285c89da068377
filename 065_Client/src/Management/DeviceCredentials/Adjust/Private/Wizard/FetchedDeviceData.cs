/*
 * Holds one device's user names and maximum password length, stored per device id in WizardState.
 */
using System.Collections.Generic;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    internal class FetchedDeviceData
    {
        public List<string> Users { get; set; }
        public int MaxPasswordLength { get; set; }
    }
}
