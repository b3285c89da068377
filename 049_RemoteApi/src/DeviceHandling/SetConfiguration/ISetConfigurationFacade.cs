namespace WindowsClientApi.DeviceHandling.SetConfiguration
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Sends one HTTP request to each of the devices, as a job on the server.
    /// </summary>
    [ServiceContract]
    public interface ISetConfigurationFacade
    {
        [OperationContract]
        Task StartSetConfigurationJobAsync(IReadOnlyList<IdDto> devices, SetConfigurationDataDto data, CancellationToken ct);
    }
}
