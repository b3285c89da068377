/*
 * Immutable inputs for opening the device wizard: the server to add devices to and whether it
 * starts with an IP range search.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    public class DeviceWizardDialogParameters
    {
        public DeviceWizardDialogParameters(ServerId serverId, bool useIPRangeSearch)
        {
            ServerId = serverId;
            UseIPRangeSearch = useIPRangeSearch;
        }

        public ServerId ServerId { get; private set; }

        public bool UseIPRangeSearch { get; private set; }
    }
}
