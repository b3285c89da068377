namespace WindowsClientApi.DeviceHandling.FirmwareRollback
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Rolls devices back to the firmware they had before their last upgrade.
    /// </summary>
    [ServiceContract]
    public interface IFirmwareRollbackFacade
    {
        [OperationContract]
        Task StartFirmwareRollbackJobAsync(IEnumerable<IdDto> devices);
    }
}
