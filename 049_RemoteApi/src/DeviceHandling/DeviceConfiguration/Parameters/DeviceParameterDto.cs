/*
 * Pairs a parameter name with a value, both as strings, as listed in
 * SetDeviceConfigurationDto.ParameterList.
 */
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class DeviceParameterDto : Dto
    {
        public DeviceParameterDto(string name, string value)
        {
            Name = name;
            Value = value;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Value { get; private set; }
    }
}
