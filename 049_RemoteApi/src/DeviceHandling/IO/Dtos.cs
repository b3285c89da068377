/*
 * Serializable I/O port data and events. IOPortDto describes one port, IOPortListDataDto carries a
 * list of ports together with an int-keyed dictionary of IOPortDeviceDto entries, and
 * IOPortStateChangedEventArgs reports a new state and revision for a port by object id.
 * IOPortFlushRequiredEventArgs adds no members to ServerEventArgs.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace WindowsClientApi.DeviceHandling.IO;

/// <summary>
/// Unlike most DTOs in this code, every member has a public setter. The constructor only passes id
/// and version to DBDto, and callers fill in the rest afterwards.
/// </summary>
[DataContract]
public class IOPortDto : DBDto
{
    [DataMember]
    public string? Name { get; set; }
    [DataMember]
    public IOStateDto State { get; set; }
    [DataMember]
    public string? ActiveStateName { get; set; }
    [DataMember]
    public string? InactiveStateName { get; set; }
    [DataMember]
    public TotalUserIOPrivilegesDto? UserPrivileges { get; set; }
    [DataMember]
    public bool IsEnabled { get; set; }
    [DataMember]
    public bool HasInitialState { get; set; }
    [DataMember]
    public IOStateDto InitialState { get; set; }
    [DataMember]
    public IOPortTypeDto PortType { get; set; }
    [DataMember]
    public int Number { get; set; }
    /// <summary>
    /// The port's name on its device, as the I/O port list shows it.
    /// </summary>
    [DataMember]
    public string? PortIdentifier { get; set; }
    [DataMember]
    public int DeviceId { get; set; }
    [DataMember]
    public string? Revision { get; set; }

    public IOPortDto(int? id, int? version) : base(id, version)
    {
    }
}

[DataContract]
public class IOPortFlushRequiredEventArgs : ServerEventArgs
{
}

[DataContract]
public class IOPortListDataDto : Dto
{
    /// <summary>
    /// Starts both collections empty rather than null. They can still become null later, because
    /// their setters are public and accept null.
    /// </summary>
    public IOPortListDataDto()
    {
        Ports = new List<IOPortDto>();
        Devices = new Dictionary<int, IOPortDeviceDto>();
    }

    [DataMember]
    public IList<IOPortDto>? Ports { get; set; }
    [DataMember]
    public IDictionary<int, IOPortDeviceDto>? Devices { get; set; }
}

//Events
[DataContract]
public class IOPortStateChangedEventArgs : IOPortChangedEventArgs
{
    /// <summary>
    /// The serializer reads and writes these private fields directly, while State and Revision
    /// expose them read-only.
    /// </summary>
    [DataMember]
    private IOStateDto state;
    [DataMember]
    private string? revision;

    public IOStateDto State => state;
    public string? Revision => revision;

    /// <summary>
    /// Sends the port's object id to IOPortChangedEventArgs, which exposes it as ChangedObjectsId.
    /// </summary>
    public IOPortStateChangedEventArgs(int portObjectId, IOStateDto state, string revision)
        : base(portObjectId)
    {
        this.state = state;
        this.revision = revision;
    }
}
