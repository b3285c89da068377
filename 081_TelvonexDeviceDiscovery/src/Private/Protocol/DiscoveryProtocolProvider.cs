/*
 * Builds the discovery receivers for a set of network interfaces according to the server default
 * settings. For each interface it adds a Bonjour receiver when Bonjour discovery is enabled and
 * then a WS-Discovery receiver when Web Services discovery is enabled. Each interface therefore
 * yields zero, one or two receivers, in that order.
 */
namespace Telvonex.DeviceDiscovery.Private.Protocol
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Net.NetworkInformation;
    using CA.Core.ApplicationSettings;
    using CA.Core.FeatureToggling;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.DeviceDiscovery.Private.Protocol.Bonjour;
    using Telvonex.DeviceDiscovery.Private.Protocol.WsDiscovery;
    using Telvonex.Net;
    using Telvonex.Onvif.ProfileS;

    internal sealed class DiscoveryProtocolProvider : IDiscoveryProtocolProvider
    {
        public DiscoveryProtocolProvider(IProfileSComplianceService profileSComplianceService)
        {
            // The settings field is assigned by its initializer before the constructor body runs,
            // so this checks that SettingsService returned a settings object.
            Parameter.RequiresNotNull(this.discoveryDefaultValues);
            
            this.profileSComplianceService = profileSComplianceService;
        }

        public IList<IDiscoveryProtocol> Provide(IEnumerable<NetworkInterfaceWithAddresses> networkInterfaces)
        {
            Parameter.RequiresNotNull(networkInterfaces);

            // Empty input gives an empty list. Both flags are read again for each interface on
            // every call rather than cached here.
            IList<IDiscoveryProtocol> availableProtocols = new List<IDiscoveryProtocol>();


            foreach (var networkInterface in networkInterfaces)
            {
                if (this.discoveryDefaultValues.DefaultUseBonjourDiscovery)
                {
                    // Bonjour is built into Windows 10, so no need to check if it's installed.
                    availableProtocols.Add(this.CreateNewBonjourProtocol(networkInterface.NetworkInterface));
                }

                if (this.discoveryDefaultValues.DefaultUseWebServicesDiscovery)
                {
                    // Read once per interface from the development feature flag; when it is set
                    // the parser keeps Telvonex cameras and does not skip them.
                    var discoverTelvonexOnvifCameras = DevelopmentFeatures.DiscoverTelvonexOnvifCameras;

                    // Each WS-Discovery receiver gets the shared Profile S compliance service and
                    // the flag value read for its interface.
                    availableProtocols.Add(CreateWsDiscoveryProtocol(networkInterface, discoverTelvonexOnvifCameras, this.profileSComplianceService));
                }
            }

            return availableProtocols;
        }

        
        private IDiscoveryProtocol CreateNewBonjourProtocol(NetworkInterface networkInterface)
        {
            // Bonjour receives only the bare NetworkInterface, whereas WS-Discovery gets the
            // wrapper together with its addresses.
            return new BonjourReceiver(networkInterface);
        }

        private static IDiscoveryProtocol CreateWsDiscoveryProtocol(NetworkInterfaceWithAddresses networkInterface, 
                                                                    bool                           discoverTelvonexOnvifCameras,
                                                                    IProfileSComplianceService     profileSComplianceService)
        {
            return new WsDiscoveryReceiver(networkInterface, discoverTelvonexOnvifCameras, profileSComplianceService);
        }

        private readonly IProfileSComplianceService profileSComplianceService;
        private readonly IServerDefaultValues discoveryDefaultValues = SettingsService.Get<IServerDefaultValues>();
    }
}
