namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Sets the SIP settings and accounts of devices. Each call starts a job on the server and returns
    /// when the job is started.
    /// </summary>
    [ServiceContract]
    public interface ISipFacade
    {
        [OperationContract]
        Task StartApplyDeviceSipSettingsAsync(IList<DeviceSipSettingsDto> deviceSipSettings);

        [OperationContract]
        Task StartAddAccountsAsync(IList<DeviceSipAddAccountsDto> deviceAccounts);

        [OperationContract]
        Task StartRemoveAccountsAsync(IList<IdDto> deviceIds);
    }
}
