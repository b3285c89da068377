namespace WindowsClientApi.DeviceHandling.DeviceWarranty
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Stores the warranty information the client fetched for devices in the server's database.
    /// </summary>
    [ServiceContract]
    public interface IDeviceWarrantyFacade
    {
        [OperationContract]
        Task UpdateDatabaseAsync(IList<DeviceWarrantyDatabaseUpdateDto> devices, CancellationToken ct);
    }
}
