namespace WindowsClientApi.Services.Cloud.Settings
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Whether the server syncs its device inventory to the cloud.
    /// </summary>
    [ServiceContract]
    public interface IInventorySyncSettingsFacade
    {
        Task<InventorySyncEnabledSettingsDto> GetIsEnabledAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetIsEnabledAsync(ServerIdDto serverId, InventorySyncEnabledSettingsDto settings, CancellationToken ct);
    }
}
