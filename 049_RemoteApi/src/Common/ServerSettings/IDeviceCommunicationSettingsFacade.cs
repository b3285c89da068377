using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.ServerSettings
{
    /// <summary>
    /// How a server addresses its devices: by host name where the device has one, and whether host names are
    /// enforced.
    /// </summary>
    [ServiceContract]
    public interface IDeviceCommunicationSettingsFacade
    {
        Task<bool> GetIsUseHostnamesEnabledAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetIsUseHostnamesEnabledAsync(ServerIdDto serverId, bool isUseHostnamesEnabled, CancellationToken ct);

        Task<bool> GetIsEnforceHostnamesEnabledAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetIsEnforceHostnamesEnabledAsync(ServerIdDto serverId, bool isEnforceHostnamesEnabled, CancellationToken ct);
    }
}
