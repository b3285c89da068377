/*
 * Discovers new devices in an HTTP search range for one selected server through the ACM discovery
 * facade. Each device is reported as soon as the facade delivers it, rather than collected into a
 * list. The constructor only stores its arguments and does no null checks.
 */
using Telvonex.Core.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using CA.Core.Remoting;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    public class HttpRangeDeviceSearcher : IDeviceSearcher
    {
        private readonly IAcmDeviceDiscoveryFacade acmDeviceDiscoveryFacade;
        private readonly HttpSearchParametersDto searchParameters;
        private readonly ServerId selectedServerId;

        public HttpRangeDeviceSearcher(IAcmDeviceDiscoveryFacade acmDeviceDiscoveryFacade, HttpSearchParametersDto searchParameters, ServerId selectedServerId)
        {
            this.acmDeviceDiscoveryFacade = acmDeviceDiscoveryFacade;
            this.searchParameters = searchParameters;
            this.selectedServerId = selectedServerId;
        }

        public async Task DiscoverNewDevicesAsync(IPartialResult<DiscoveredDevice> partialResult, CancellationToken ct)
        {
            // Each incoming DTO is wrapped in a DiscoveredDevice and reported at once, so callers
            // see partial results while the search is still running.
            var remoteResults = new RemoteResultsUI<DiscoveredDeviceDto>(device => partialResult.Report(new DiscoveredDevice(device)));
            // The ServerId is converted to a Guid and then to a ServerIdDto by explicit casts,
            // because the facade takes the DTO type.
            await acmDeviceDiscoveryFacade.DiscoverNewDevicesUsingRangeAsync((ServerIdDto)(Guid)selectedServerId, searchParameters, remoteResults, ct);
        }
    }
}
