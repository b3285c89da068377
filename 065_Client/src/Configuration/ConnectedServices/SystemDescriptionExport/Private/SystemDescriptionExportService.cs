/*
 * Builds the product entries for a system description export from the client's server connections.
 * Server statuses from IServerStatusService are split into connected ones and unreachable ones.
 * Connected servers are matched to ServerInformation to get their ids, which go to
 * ISystemDescriptionFacade; the item descriptions it returns are mapped to ProductData with
 * lower-cased product and status names. Unreachable servers get placeholder entries built only
 * from their status data. No state is kept between calls, so each method queries the services
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Application.LogOn;
using Client.Application.LogOn.Services;
using Client.Configuration.ConnectedServices.SystemDescriptionExport.Private.Json;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.SystemDescription;

namespace Client.Configuration.ConnectedServices.SystemDescriptionExport.Private
{
    public class SystemDescriptionExportService : ISystemDescriptionExportService
    {
        private readonly ISystemDescriptionFacade systemDescriptionFacade;
        private readonly IServerStatusService serverStatusService;
        private readonly IServerInformationService serverInformationService;
        

        public SystemDescriptionExportService(ISystemDescriptionFacade systemDescriptionFacade,
            IServerStatusService serverStatusService,
            IServerInformationService serverInformationService)
        {
            this.systemDescriptionFacade = systemDescriptionFacade;
            this.serverStatusService = serverStatusService;
            this.serverInformationService = serverInformationService;
        }

        public int GetNumberOfUnreachableServers()
        {
            // Counts the same snapshot that GetUnreachableServersProductData turns into entries,
            // so the count and the exported placeholders agree for one moment in time.
            return GetUnreachableServers().Count();
        }

        /// <summary>
        /// Any non-fatal exception while resolving ids or calling the facade is logged as a warning
        /// and the method returns null. Callers check for null as the sign of a failed lookup.
        /// </summary>
        public async Task<IEnumerable<ProductData>> GetConnectedServersProductDataAsync()
        {
            try
            {
                var connectedServers = GetConnectedServerIds();
                // The facade gets every connected server in one call and may return more entries
                // than servers, since devices behind a server are also described.
                var connectedServersDescriptions = await systemDescriptionFacade.GetAllItemDescriptionDtosAsync(connectedServers.Convert(sid => new ServerIdDto(sid)));
                return connectedServersDescriptions.Convert(s =>
                    new ProductData
                    {
                        Model = s.Model,
                        Product = s.Product.ToString().ToLower(),
                        Name = s.Name,
                        Status = s.Status.ToString().ToLower(),
                        Serial = s.Serial
                    });   
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get product data for system description. {e}");
            }
            return null;
        }
        /// <summary>
        /// Unreachable servers get no description from the facade. Each entry takes only the server
        /// name from its status, the server product and the disconnected status, with empty model
        /// and serial.
        /// </summary>
        public IEnumerable<ProductData> GetUnreachableServersProductData()
        {
            return GetUnreachableServers().Select(serverDescription =>
                new ProductData
                {
                    Model = string.Empty,
                    Product = ProductDto.Server.ToString().ToLower(),
                    Name = serverDescription.Value.ServerData.Name,
                    Status = StatusDto.Disconnected.ToString().ToLower(),
                    Serial = string.Empty
                });    
        }

        /// <summary>
        /// Each connected server's address and port is resolved to its ServerInformation to read
        /// the ServerId.
        /// </summary>
        public IEnumerable<ServerId> GetConnectedServerIds()
        {
            return GetConnectedServers().Convert(connectedServer => 
                GetSingleServerConnectionDescription(connectedServer.Key, connectedServer.Value).ServerId);
        }
        
        /// <summary>
        /// Requires the same address, then either the same port or, when both the stored
        /// information and the live status mark a remote access server, no port check at all.
        /// Returns the first match or null.
        /// </summary>
        private ServerInformation GetSingleServerConnectionDescription(ServerAddressAndPort addressAndPort, ServerStatus connectionState)
        {
            return serverInformationService.GetAllServerInformation().
                FirstOrDefault(info => info.Address == addressAndPort.Address && (info.IsRemoteAccessServer && connectionState.ServerData.IsRemoteAccessServer || info.Port == addressAndPort.Port));
        }
        private IEnumerable<KeyValuePair<ServerAddressAndPort, ServerStatus>> GetConnectedServers()
        {
            // ToList takes a snapshot of the statuses at call time.
            return serverStatusService.GetAllServerStatuses().Where(pair => pair.Value.StatusCode == ServerStatusCode.Connected).ToList();
        }
        private IEnumerable<KeyValuePair<ServerAddressAndPort, ServerStatus>> GetUnreachableServers()
        {
            // Unreachable means any status that is neither Connected nor NotConnected, so servers
            // in NotConnected are left out of both the count and the export.
            return serverStatusService.GetAllServerStatuses().Where(pair => pair.Value.StatusCode != ServerStatusCode.NotConnected && pair.Value.StatusCode != ServerStatusCode.Connected).ToList();
        }
    }
}
