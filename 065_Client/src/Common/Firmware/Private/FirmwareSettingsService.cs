/*
 * Reads and writes firmware settings and account credentials on servers through two facades, and
 * opens the account dialog to collect credentials. Reads and the dialog target the server chosen
 * by TryGetServerIdWithAdminPermissions, which prefers a server where the user can manage the
 * system. SetFirmwareSettingsAsync always writes to the currently selected server instead. Account
 * writes go to the server named inside the account DTO itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Configuration.Application.MyTelvonex;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using WindowsClientApi.Common.MyTelvonex;
using WindowsClientApi.Common.MyTelvonex.Dtos;

namespace Client.Common.Firmware.Private
{
    internal class FirmwareSettingsService : IFirmwareSettingsService
    {
        private readonly IViewModelBase mainWindow;
        private readonly IFirmwareSettingsFacade firmwareSettingsFacade;
        private readonly IMyTelvonexFacade myTelvonexFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly ICacheService cacheService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IMyTelvonexAccountDialogService myTelvonexAccountDialogService;

        public FirmwareSettingsService(IViewModelBase mainWindow,
                                       IFirmwareSettingsFacade firmwareSettingsFacade,
                                       IMyTelvonexFacade myTelvonexFacade,
                                       IServerInformationService serverInformationService,
                                       ICacheService cacheService,
                                       IServerSelectionService serverSelectionService,
                                       IMyTelvonexAccountDialogService myTelvonexAccountDialogService)
        {
            this.mainWindow = mainWindow;
            this.firmwareSettingsFacade = firmwareSettingsFacade;
            this.myTelvonexFacade = myTelvonexFacade;
            this.serverInformationService = serverInformationService;
            this.cacheService = cacheService;
            this.serverSelectionService = serverSelectionService;
            this.myTelvonexAccountDialogService = myTelvonexAccountDialogService;
        }

        public async Task<FirmwareSettingsDto> GetFirmwareSettingsAsync(CancellationToken ct)
        {
            ServerId firstAdminServerId = TryGetServerIdWithAdminPermissions();
            return await firmwareSettingsFacade.GetFirmwareSettingsAsync(firstAdminServerId, ct);
        }

        public async Task SetFirmwareSettingsAsync(FirmwareSettingsDto firmwareSettingsDto, CancellationToken ct)
        {
            await firmwareSettingsFacade.SetFirmwareSettingsAsync(serverSelectionService.SelectedServerId, firmwareSettingsDto, ct);
        }

        public async Task<MyTelvonexAccountDto> GetTelvonexIdentityAsync()
        {
            ServerId firstAdminServerId = TryGetServerIdWithAdminPermissions();
            // Passes CancellationToken.None, so callers cannot cancel this read.
            return await myTelvonexFacade.GetMyTelvonexAccountAsync(firstAdminServerId, CancellationToken.None);
        }

        public async Task SetTelvonexIdentityAsync(MyTelvonexAccountDto myTelvonexAccount)
        {
            // The account must carry a non-empty server ID, because the facade call gets only the
            // DTO and so must take the target server from it.
            Telvonex.Core.Contracts.Parameter.Requires(myTelvonexAccount.ServerId != Guid.Empty, "Cannot contact server without knowing server ID");
            await myTelvonexFacade.SetMyTelvonexAccountAsync(myTelvonexAccount, CancellationToken.None);
        }

        public async Task<MyTelvonexAccountDto> ShowMyTelvonexAccountDialogAsync(IViewModelBase owner)
        {
            ServerId serverId = TryGetServerIdWithAdminPermissions();
            // Uses the main window as dialog owner when no owner is passed.
            MyTelvonexCredentials credentials = await myTelvonexAccountDialogService.OpenServerMyTelvonexAccountDialogAsync(owner ?? mainWindow, serverId);
            // Returns null when the dialog yields no credentials or a blank user name or password;
            // otherwise the DTO is bound to the same server the dialog was opened for.
            return string.IsNullOrWhiteSpace(credentials?.UserName) || string.IsNullOrWhiteSpace(credentials.Password)
                       ? null : new MyTelvonexAccountDto(serverId, credentials.UserName, credentials.Password);
        }

        /// <summary>
        /// Tries to select an ServerId with admin permission, if none is found, selected ServerId is returned.
        /// </summary>
        private ServerId TryGetServerIdWithAdminPermissions()
        {
            try
            {
                // Collects all known servers whose cached permissions grant CanManageSystem; a
                // missing permission cache throws CacheNotFoundException and jumps to the
                // selected-server fallback.
                List<ServerId> serversWithAdminRights = serverInformationService.GetAllServerIds()
                                                                                .Where(serverId => cacheService.GetCache<Configuration.Server.UserPermission.IUserPermissionCache>(serverId).Permissions.CanManageSystem)
                                                                                .ToList();
                if (serversWithAdminRights.Any())
                {
                    // The selected server wins if it has admin rights; otherwise the first admin
                    // server is used. Example: with servers A, B and C and admin rights on A and
                    // C, selecting C gives C and selecting B gives A.
                    return serversWithAdminRights.Any(id => id == serverSelectionService.SelectedServerId)
                               ? serversWithAdminRights.Single(id => id == serverSelectionService.SelectedServerId)
                               : serversWithAdminRights.First();
                }
            }
            catch (CacheNotFoundException)
            {
                Log.Debug("UserPermissionCache not found.");
            }

            // Reached when no server has admin rights or a permission cache is missing, so the
            // result may be a server without management permission.
            return serverSelectionService.SelectedServerId;
        }
    }
}
