namespace WindowsClientApi.DeviceHandling.Devices
{
    using System;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// New connection credentials for one device (the device's entity with the version the client saw).
    /// </summary>
    [DataContract]
    public class EditDeviceCredentialsRequestDto : Dto
    {
        public EditDeviceCredentialsRequestDto(Guid serverId, EntityDto entity, DeviceCredentialsDto deviceCredentialsDto)
            : base(serverId)
        {
            Entity = entity;
            DeviceCredentialsDto = deviceCredentialsDto;
        }

        [DataMember]
        public EntityDto Entity { get; private set; }

        [DataMember]
        public DeviceCredentialsDto DeviceCredentialsDto { get; private set; }
    }
}
