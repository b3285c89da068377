/*
 * State shared across the wizard pages: the server fixed at construction, plus the devices to add,
 * the new password, discovery method, HTTP search parameters and whether a search has run.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using System.Collections.Generic;

namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    public class WizardState
    {
        public WizardState(ServerId selectedServerId)
        {
            SelectedServerId = selectedServerId;
        }

        public ServerId SelectedServerId { get; private set; }

        public IEnumerable<DiscoveredDevice> DevicesToAdd { get; set; }

        public string NewPassword { get; set; }

        public DiscoveryMethod DiscoveryMethod { get; set; }

        public HttpSearchParametersDto HttpSearchParameters { get; set; }
        
        public bool IsSearchPerformed { get; set; }
    }
}
