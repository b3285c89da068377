/*
 * Declares SIP configuration, SIP account and DTMF operations on one device, each cancellable and
 * returning its own response info type.
 */
using System.Threading;
using System.Threading.Tasks;
using DeviceCommunication.DeviceInteraction;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public interface ISipApi
    {
        Task<GetSipConfigurationResponseInfo> GetSipConfigurationAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct);
        Task<SetSipConfigurationResponseInfo> SetSipConfigurationAsync(DeviceConnectInfo deviceConnectInfo, SipConfigurationData sipConfigurationData, CancellationToken ct);
        Task<GetSipAccountsResponseInfo> GetSipAccountsAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct);
        Task<SetSipAccountResponseInfo> SetSipAccountAsync(DeviceConnectInfo deviceConnectInfo, SipAccountData sipAccountData, CancellationToken ct);
        /// <summary>
        /// An account is removed by its id string, while SetSipAccountAsync takes a full
        /// SipAccountData.
        /// </summary>
        Task<RemoveSipAccountsResponseInfo> RemoveSipAccountAsync(DeviceConnectInfo deviceConnectInfo, string sipAccountId, CancellationToken ct);
        /// <summary>
        /// A DTMF configuration is created from a name alone but removed by configuration id, so
        /// callers need the id from elsewhere.
        /// </summary>
        Task<SetDtmfConfigurationResponseInfo> SetDtmfConfigurationAsync(DeviceConnectInfo deviceConnectInfo, string name, CancellationToken ct);
        Task<RemoveDtmfConfigurationResponseInfo> RemoveDtmfConfigurationAsync(DeviceConnectInfo deviceConnectInfo, string configurationId, CancellationToken ct);
    }
}
