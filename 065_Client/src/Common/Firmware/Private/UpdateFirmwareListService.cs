/*
 * Downloads the product firmware catalogue from a web service with account credentials, keeps it
 * in memory with a timestamp, and pushes it to servers as downloadable-firmware DTOs through the
 * firmware facade. CachedFirmwares and CacheTime persist between calls on the same instance. This
 * lets a later refresh resend the last catalogue without downloading again. Updates either
 * download first or, when offline, resend what is cached.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Web.Firmware;
using Client.Common.Cache;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Common.Firmware.Private
{
    [SingleInstance]
    internal class UpdateFirmwareListService : IUpdateFirmwareListService
    {
        private readonly IFirmwareService webFirmwareService;
        private readonly IServerInformationService serverInformationService;
        private readonly ICacheService cacheService;
        private readonly IFirmwareFacade firmwareFacade;

        public UpdateFirmwareListService(IFirmwareService webFirmwareService, IServerInformationService serverInformationService, ICacheService cacheService, IFirmwareFacade firmwareFacade)
        {
            this.webFirmwareService = webFirmwareService;
            this.serverInformationService = serverInformationService;
            this.cacheService = cacheService;
            this.firmwareFacade = firmwareFacade;
            // Starts with an empty list, so a push before any download sends an empty firmware
            // list.
            this.CachedFirmwares = new List<Product>();
        }

        public DateTime? CacheTime { get; set; }

        private IEnumerable<Product> CachedFirmwares { get; set; }

        public bool HasCachedFirmwares()
        {
            return this.CachedFirmwares != null && this.CachedFirmwares.Any();
        }

        public async Task RetrieveFirmwareListAsync(MyTelvonexAccountDto myTelvonexAccount, CancellationToken ct)
        {
            NetworkCredential credential = new NetworkCredential(myTelvonexAccount.UserName, myTelvonexAccount.Password);
            this.CachedFirmwares = await webFirmwareService.GetAllProductsAsync(credential, ct);
            // Stamps the time the download finished; UpdateFirmwareListOnServersAsync later
            // replaces it with its own start time.
            this.CacheTime = DateTime.UtcNow;
        }

        public Task UpdateFirmwareListOnServersAsync(MyTelvonexAccountDto myTelvonexAccountDto, bool isOnline, CancellationToken ct)
        {
            // Targets only servers whose cached permissions grant CanManageSystem.
            IEnumerable<ServerId> servers = serverInformationService.GetAllServerIds().Where(serverId => cacheService.GetCache<Configuration.Server.UserPermission.IUserPermissionCache>(serverId).Permissions.CanManageSystem);
            return this.UpdateFirmwareListOnServersAsync(myTelvonexAccountDto, isOnline, servers, ct);
        }

        public async Task UpdateFirmwareListOnServersAsync(MyTelvonexAccountDto myTelvonexAccount, bool isOnline, IEnumerable<ServerId> serverIds, CancellationToken ct)
        {
            // Captured before the download, so CacheTime records when the check began, not when it
            // ended.
            DateTime checkTime = DateTime.UtcNow;
            if (isOnline) await this.RetrieveFirmwareListAsync(myTelvonexAccount, ct);

            await this.firmwareFacade.UpdateFirmwareListAsync(
                       serverIds.Select(serverId => new WindowsClientApi.Common.ServerManagement.ServerIdDto(serverId)).ToList(),
                       ToDtoList(CachedFirmwares),
                       checkTime,
                       isOnline,
                       ct);
            // Reached only when the push completes; CacheTime then holds checkTime and replaces
            // the value RetrieveFirmwareListAsync stored.
            this.CacheTime = checkTime;
        }

        public async Task RefreshFirmwareListOnServersAsync(IEnumerable<ServerId> serverIds, bool isOnline, CancellationToken ct)
        {
            // Offline refreshes stamp the current time. Online refreshes reuse the stored
            // CacheTime and do nothing while it is unset, since there would be no time to send.
            if (!isOnline) this.CacheTime = DateTime.UtcNow;
            else if (!this.CacheTime.HasValue) return;

            await this.firmwareFacade.UpdateFirmwareListAsync(
                       serverIds.Select(serverId => new WindowsClientApi.Common.ServerManagement.ServerIdDto(serverId)).ToList(),
                       ToDtoList(CachedFirmwares),
                       this.CacheTime.Value,
                       isOnline,
                       ct);
        }

        private static IEnumerable<DownloadableFirmwareDto> ToDtoList(IEnumerable<Product> products)
        {
            // Flattens every product's FirmwareList into one DTO per firmware, carrying the
            // product name, the version as text and the download path; two products with three and
            // one firmwares give four DTOs.
            var allFirmwares = from product in products
                            from software in product.FirmwareList
                            select new DownloadableFirmwareDto(product.Name, software.Version.ToString(), software.DownloadFirmwarePath);
            return allFirmwares.ToList();
        }
    }
}
