namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The SIP settings for one device.
    /// </summary>
    [DataContract]
    public class DeviceSipSettingsDto
    {
        public DeviceSipSettingsDto(IdDto deviceId, SipSettingsParametersDto parameters)
        {
            DeviceId = deviceId;
            Parameters = parameters;
        }

        [DataMember]
        public IdDto DeviceId { get; private set; }

        [DataMember]
        public SipSettingsParametersDto Parameters { get; private set; }
    }
}
