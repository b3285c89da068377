using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Devices
{
    [DataContract]
    public class DeviceToInstallDto : Dto
    {
        /// <summary>
        /// The serverid given here and the one inside Device are separate and never checked for
        /// agreement. Password is a plain string member and is serialized with the rest.
        /// </summary>
        public DeviceToInstallDto(Guid serverid, AddDeviceDto device, string name, string displayAddress, string password) : base(serverid)
        {
            Device = device;
            Password = password;
            Name = name;
            DisplayAddress = displayAddress;
        }

        [DataMember]
        public AddDeviceDto Device { get; private set; }
        
        [DataMember]
        public string Name { get; private set; }
        
        [DataMember]
        public string DisplayAddress { get; private set; }
        
        [DataMember]
        public string Password { get; private set; }
    }
}
