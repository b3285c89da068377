/*
 * Sorts a failover attempt's device ids into successful ones and failed ones with a status each;
 * the constructor starts both lists empty.
 */
namespace WindowsClientApi.Video.Recording
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.Serialization;

  [DataContract]
  public class FailoverStorageResultDto
  {
    public FailoverStorageResultDto()
    {
      SuccessfulDevices = new List<int>();
      FailedDevices = new List<FailedStorageDeviceDto>();
    }

    /// <summary>
    /// Worked out from FailedDevices on each read and not serialized; Any throws if FailedDevices
    /// has been set to null.
    /// </summary>
    public bool HasFailedDevices { get { return FailedDevices.Any(); } }

    [DataMember]
    public IEnumerable<int> SuccessfulDevices { get; set; }

    [DataMember]
    public IEnumerable<FailedStorageDeviceDto> FailedDevices { get; set; }
  }
}
