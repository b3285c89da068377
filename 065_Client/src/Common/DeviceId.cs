/*
 * Pairs a device's integer id with its ServerId through the DbId base, from a plain int, a
 * nullable int or a DeviceModel.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Management.Common.Devices;

namespace Client.Common;

public class DeviceId : DbId
{
    public DeviceId(int deviceId, ServerId serverId) : base(deviceId, serverId) { }
    
    /// <summary>
    /// A null id falls back to 0, as it does at 13.
    /// </summary>
    public DeviceId(int? deviceId, ServerId serverId) : base(deviceId ?? 0, serverId) { }

    public DeviceId(DeviceModel deviceModel) : base(deviceModel.Id ?? 0, deviceModel.ServerId) { }
}
