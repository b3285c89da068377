namespace WindowsClientApi.Video.DoorStation
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Calls of door stations: ends the call with the given id on the device.
    /// </summary>
    [ServiceContract]
    public interface ICallFacade
    {
        Task TerminateCallAsync(IdDto deviceId, string callId);
    }
}
