namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// How the server talks to devices: HTTP or HTTPS, and by host name or IP address.
    /// </summary>
    [ServiceContract]
    public interface IDeviceCommunicationFacade
    {
        [OperationContract]
        Task SwitchToHttpAsync(IEnumerable<IdDto> devices, CancellationToken ct);

        [OperationContract]
        Task SwitchToHttpsAsync(IEnumerable<IdDto> devices, CancellationToken ct);

        [OperationContract]
        Task OverrideEnforceHostnameAsync(IEnumerable<IdDto> devices, CancellationToken ct);

        [OperationContract]
        Task StartSwitchCommunicationModeToIpJobAsync(IEnumerable<IdDto> devices, bool userInitiated, CancellationToken ct);

        [OperationContract]
        Task StartSwitchCommunicationModeToHostnameJobAsync(IEnumerable<IdDto> devices, bool userInitiated, CancellationToken ct);
    }
}
