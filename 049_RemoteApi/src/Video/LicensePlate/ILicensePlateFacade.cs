namespace WindowsClientApi.Video.LicensePlate
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// The license plates a device reads, as they are read.
    /// </summary>
    [ServiceContract]
    public interface ILicensePlateFacade
    {
        Task SubscribeToLicensePlateEventAsync(IdDto deviceId, IRemoteResults<LicensePlateDto> partialResult, CancellationToken ct);
    }
}
