/*
 * Pairs a storage device id with its local storage status; both properties are publicly settable,
 * and the class does not derive from Dto.
 */
namespace WindowsClientApi.Video.Recording
{
  using System.Runtime.Serialization;

  [DataContract]
  public class FailedStorageDeviceDto
  {
    public FailedStorageDeviceDto( int deviceId, LocalStorageStatus status )
    {
      DeviceId = deviceId;
      Status = status;
    }

    [DataMember]
    public int DeviceId { get; set; }

    [DataMember]
    public LocalStorageStatus Status { get; set; }
  }
}
