/*
 * Reads a server's log settings by ServerIdDto and writes them from the DTO alone; neither method
 * takes a CancellationToken.
 */
namespace WindowsClientApi.Common.LogHandling
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.LogHandling.Dtos;
    using WindowsClientApi.Common.ServerManagement;

    [ServiceContract]
    [Acm]
    public interface ILogSettingsFacade
    {
        Task SetLogSettingsAsync(LogSettingsDto logSettings);
        Task<LogSettingsDto> GetLogSettingsAsync(ServerIdDto serverId);
    }
}
