/*
 * An immutable record that pairs a server GUID and device number with one set of SIP settings
 * parameters, for conversion into a DTO.
 */
using System;

namespace Client.Management.SessionInitiationProtocol.SipSettings
{
    public class DeviceSipSettings(Guid deviceServerId, int deviceId, SipSettingsParameters sipSettingsParameters)
    {
        public Guid DeviceServerId { get; } = deviceServerId;
        public int DeviceId { get; } = deviceId;
        public SipSettingsParameters SipSettingsParameters { get; } = sipSettingsParameters;
    }
}
