namespace WindowsClientApi.Video.ExternalData
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Reads and changes a server's external data settings.
    /// </summary>
    [ServiceContract]
    public interface IExternalDataSettingsFacade
    {
        Task<ExternalDataSettingsDto> GetExternalDataSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetExternalDataSettingsAsync(ExternalDataSettingsDto settings, CancellationToken ct);
    }
}
