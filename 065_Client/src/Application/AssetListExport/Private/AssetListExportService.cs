/*
 * Gathers product rows for the asset list export. It adds the local machine when it is detected as
 * an NVR, products from connected servers the user may manage, and placeholder rows for the other
 * servers. Server state comes from the status service and permissions from a per-server user
 * permission cache. Connected servers are matched to their ServerId through the server information
 * service before the facade is queried. Non-fatal facade failures are logged and become 0 or null,
 * so callers must handle a null product list. Product and status strings are lowercase enum names.
 */
namespace Client.Application.AssetListExport.Private
{
    using JetBrains.Annotations;
    using Telvonex.ClientCommunication.Servers;
    using Client.Application.AssetListExport.Private.Json;
    using Client.Application.LogOn.Services;
    using CA.Core.Nvr;
    using Client.Application.LogOn;
    using Client.Configuration.Server.UserPermission;
    using Client.Application.LogOn.Private;
    using Client.Common.Cache;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Services.AssetList;

    public class AssetListExportService : IAssetListExportService
    {
        private readonly IAssetListFacade assetListFacade;
        private readonly IServerStatusService serverStatusService;
        private readonly IServerInformationService serverInformationService;
        private readonly INvrDetectionService nvrDetectionService;
        private readonly ICacheService cacheService;

        public AssetListExportService(IAssetListFacade assetListFacade, IServerStatusService serverStatusService, IServerInformationService serverInformationService, INvrDetectionService nvrDetectionService, ICacheService cacheService)
        {
            this.assetListFacade = assetListFacade;
            this.serverStatusService = serverStatusService;
            this.serverInformationService = serverInformationService;
            this.nvrDetectionService = nvrDetectionService;
            this.cacheService = cacheService;
        }

        public int GetNumberOfUnreachableServers()
        {
            // Counts servers that fail the connected-and-manageable test; see
            // GetUnreachableServers for the exact rule.
            return GetUnreachableServers().Count();
        }


        [CanBeNull]
        public ProductData TryGetDesktopTerminalProductData()
        {
            // Only an NVR machine is listed as a desktop product; otherwise null tells the caller
            // to add no row.
            if(nvrDetectionService.IsTelvonexNvr)
            {
                return new ProductData
                {
                    Model = nvrDetectionService.Model,
                    Name = nvrDetectionService.Name ?? string.Empty,
                    Serial = nvrDetectionService.Serial,
                    Status = StatusDto.online.ToString().ToLower(CultureInfo.InvariantCulture),
                    Product = ProductDto.desktop.ToString().ToLower(CultureInfo.InvariantCulture)
                };
            }

            return null;
        }

        public async Task<int> GetConnectedServersProductCountAsync()
        {
            try
            {
                // The facade returns one count per connected server, and they are summed. For
                // example, [3, 5] gives 8.
                var counts = await assetListFacade.GetDeviceCountAsync(GetConnectedServerIds().Convert((sid) => new ServerIdDto(sid)));

                return counts.Sum(c => c);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to get product count for asset list. {ex}");

                return 0;
            }
        }

        [CanBeNull]
        public async Task<IEnumerable<ProductData>> GetConnectedServersProductDataAsync()
        {
            try
            {
                var itemDescriptions = await assetListFacade.GetAllItemDescriptionDtosAsync(GetConnectedServerIds().Convert((sid) => new ServerIdDto(sid)));

                // Each item description becomes one row, with enum values lowercased using the
                // invariant culture.
                return itemDescriptions.Convert(s => new ProductData
                {
                    Model = s.Model,
                    Product = s.Product.ToString().ToLower(CultureInfo.InvariantCulture),
                    Name = s.Name,
                    Status = s.Status.ToString().ToLower(CultureInfo.InvariantCulture),
                    Serial = s.Serial
                });
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to get product data for asset list. {ex}");
            }

            // Reached only after a logged failure.
            return null;
        }

        public IEnumerable<ProductData> GetUnreachableServersProductData()
        {
            // Placeholder rows have an empty model and serial. A server that is Connected or
            // AuthenticationFailed but lacks system management rights shows as offline; every
            // other status shows as unknown.
            return GetUnreachableServers().Select(serverDescription => new ProductData
            {
                Model = string.Empty,
                Product = ProductDto.server.ToString().ToLower(CultureInfo.InvariantCulture),
                Name = serverDescription.Value.ServerData.Name,
                Serial = string.Empty,
                Status =
                    serverDescription.Value.StatusCode is ServerStatusCode.AuthenticationFailed or ServerStatusCode.Connected
                        ? StatusDto.offline.ToString().ToLower(CultureInfo.InvariantCulture)
                        : StatusDto.unknown.ToString().ToLower(CultureInfo.InvariantCulture)
            });
        }

        public IEnumerable<ServerId> GetConnectedServerIds()
        {
            return GetConnectedServers().Convert(connectedServer =>
            {
                // Each connected status entry is matched to its server information by address,
                // port and status.
                ServerInformation connectedServerInformation = GetSingleServerConnectionDescription(
                    connectedServer.Key, connectedServer.Value);
                return connectedServerInformation.ServerId;
            });
        }

        private ServerInformation GetSingleServerConnectionDescription(ServerAddressAndPort addressAndPort, ServerStatus connectionState)
        {
            // Returns the first matching entry by IsSameAs, or null if none matches.
            return serverInformationService.GetAllServerInformation().FirstOrDefault(serverInfo => serverInfo.IsSameAs(connectionState, addressAndPort));
        }

        private IEnumerable<KeyValuePair<ServerAddressAndPort, ServerStatus>> GetConnectedServers()
        {
            return serverStatusService.GetAllServerStatuses()
                .Where(pair =>
                {
                    // A connected server counts when it has no permission cache yet, or its
                    // permissions are null. It is excluded only when CanManageSystem is explicitly
                    // false.
                    if (pair.Value.StatusCode == ServerStatusCode.Connected)
                    {
                        IUserPermissionCache? cache = cacheService.TryGetCache<IUserPermissionCache>(pair.Value.ServerData.ServerId);
                        if (cache == null)
                        {
                            return true;
                        }

                        return cache.Permissions?.CanManageSystem != false;
                    }

                    return false;
                })
                .ToList();
        }

        private IEnumerable<KeyValuePair<ServerAddressAndPort, ServerStatus>> GetUnreachableServers()
        {
            return serverStatusService.GetAllServerStatuses()
                .Where(pair =>
                {
                    // Connected or AuthenticationFailed servers count as unreachable only when a
                    // cache exists and CanManageSystem is explicitly false. Any other status
                    // always counts. An AuthenticationFailed server with no cache therefore
                    // appears in neither list.
                    if (pair.Value.StatusCode is ServerStatusCode.AuthenticationFailed or ServerStatusCode.Connected)
                    {
                        IUserPermissionCache? cache = cacheService.TryGetCache<IUserPermissionCache>(pair.Value.ServerData.ServerId);
                        if (cache == null)
                        {
                            return false;
                        }

                        return cache.Permissions?.CanManageSystem == false;
                    }

                    return true;
                })
                .ToList();
        }
    }
}
