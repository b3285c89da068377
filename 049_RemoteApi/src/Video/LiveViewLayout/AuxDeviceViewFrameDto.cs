namespace WindowsClientApi.Video.LiveViewLayout
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class AuxDeviceViewFrameDto : SingleViewFrameDto
    {
        /// <summary>
        /// Creates a new instance of <see cref="AuxDeviceViewFrameDto"/>.
        /// </summary>
        /// <param name="id">Pass null when it needs to be set by service.</param>
        /// <param name="version">Pass null when it needs to be set by service.</param>
        public AuxDeviceViewFrameDto(int? id, int? version, string name) : base(id, version, name)
        {
        }

        /// <summary>
        /// Shorthand for a new frame whose id and version the service sets.
        /// </summary>
        public AuxDeviceViewFrameDto(string name) : this(null, null, name)
        {

        }

        /// <summary>
        /// No constructor sets DeviceId or DeviceServerId, so both stay at their defaults until
        /// assigned.
        /// </summary>
        private AuxDeviceViewFrameDto()
        {

        }

        [DataMember]
        public int DeviceId { get; set; }

        [DataMember]
        public Guid DeviceServerId { get; set; }
    }
}
