namespace RemoteApi.Common.LogHandling
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using RemoteApi.Common.LogHandling.Dtos;
    using RemoteApi.Common.ServerManagement;

    /// <summary>
    /// Neither operation takes a cancellation token.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface ILogSettingsFacade
    {
        /// <summary>
        /// No server id is passed here, unlike the getter.
        /// </summary>
        Task SetLogSettingsAsync(LogSettingsDto logSettings);
        Task<LogSettingsDto> GetLogSettingsAsync(ServerIdDto serverId);
    }
}
