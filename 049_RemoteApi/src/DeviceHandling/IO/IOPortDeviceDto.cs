/*
 * Connection details for a device that has I/O ports. It has settable properties and two
 * constructors, one without and one with a server id.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.IO;

[DataContract]
public class IOPortDeviceDto : Dto
{
    /// <summary>
    /// Leaves the server id to Dto's parameterless constructor.
    /// </summary>
    public IOPortDeviceDto()
    {
    }

    /// <summary>
    /// Passes the given server id to Dto; every other property starts at its default.
    /// </summary>
    public IOPortDeviceDto(Guid serverId) : base(serverId)
    {
    }

    [DataMember]
    public int Id { get; set; }
    [DataMember]
    public string? Address { get; set; }
    [DataMember]
    public string? Name { get; set; }
    [DataMember]
    public string? HostName { get; set; }
    [DataMember]
    public int HttpPort { get; set; }
}
