/*
 * Reads and writes a server's inventory sync enabled flag by casting the ServerId to a ServerIdDto
 * and calling the facade given to the constructor. A CommunicationException is logged as a warning
 * and swallowed, so a failed read returns null and a failed write completes normally.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using System;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Cloud.Settings;


namespace Client.Common.InventorySync.Private
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    internal class InventorySyncSettingsService : IInventorySyncSettingsService
    {
        private readonly IInventorySyncSettingsFacade inventorySyncSettingsFacade;

        internal InventorySyncSettingsService(IInventorySyncSettingsFacade inventorySyncSettingsFacade)
        {
            this.inventorySyncSettingsFacade = inventorySyncSettingsFacade;
        }

        public async Task<InventorySyncSettings> GetIsEnabledAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                Log.Debug($"Attempting to fetch enable inventory sync setting for server {serverId}.");

                var settings = await this.inventorySyncSettingsFacade.GetIsEnabledAsync((ServerIdDto)serverId, ct);
                return new InventorySyncSettings(serverId, settings.InventorySyncEnabled);
            }
            catch (CommunicationException e)
            {
                Log.Warn($"Failed to get inventory sync enabled state. {e}");
            }

            // Reached only after a CommunicationException was caught, so callers must read null as
            // an unknown state, not as disabled.
            return null;
        }

        public async Task SetIsEnabledAsync(ServerId serverId, bool enableInventorySync, CancellationToken ct)
        {
            try
            {
                Log.Info($"Prompting server to set enable inventory sync setting to {enableInventorySync}");

                // A token that is already cancelled throws OperationCanceledException here, and
                // the catch below does not handle it, so it reaches the caller.
                ct.ThrowIfCancellationRequested();
                
                var settings = new InventorySyncEnabledSettingsDto(enableInventorySync);
                await this.inventorySyncSettingsFacade.SetIsEnabledAsync((ServerIdDto)serverId, settings, ct);
            }
            catch (CommunicationException e)
            {
                // The caller is not told about this failure, so a completed task does not prove
                // the server applied the setting.
                Log.Warn($"Failed to set inventory sync setting. {e}");
            }
        }
    }
}
