using WindowsClientApi.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceTags
{
    /// <summary>
    /// Data transfer object describing tags that have been applied to devices.
    /// </summary>
    [DataContract]
    public class DeviceTagDto : DBDto
    {
        /// <summary>
        /// Creates an instance of <see cref="DeviceTagDto"/> using the servers guid to identify 
        /// the server where the tag was added.
        /// </summary>
        public DeviceTagDto(int? id, int? version, String name, IList<int> deviceIds)
            : this(ServerGuid, id, version, name, deviceIds)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="DeviceTagDto"/> using the provided guid to identify the server.
        /// </summary>
        public DeviceTagDto(Guid serverId, int? id, int? version, String name, IList<int> deviceIds)
            : base(serverId, id, version)
        {
            // The device list is stored by reference, not copied, so changes the caller makes to
            // it afterwards show up here.
            Name = name;
            DeviceIds = deviceIds;
        }

        /// <summary>
        /// A parameterless constructor for serialization use; nothing else in this file calls it.
        /// </summary>
        private DeviceTagDto()
        {
        }

        /// <summary>
        /// Gets or sets the name of the tag
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the devices where this tag is applied to.
        /// </summary>
        [DataMember]
        public IList<int> DeviceIds { get; set; }
    }
}
