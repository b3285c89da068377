/*
 * Describes a string parameter that differs from StringParameterDto only by reporting
 * ParameterType.Ip. Every constructor argument goes unchanged to the base.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class IpParameterDto : StringParameterDto
    {
        public IpParameterDto(string fullName, string niceName, string groupName, string value, int? maxLength) : base(fullName, niceName, groupName, value, maxLength)
        {
        }

        public override ParameterType ParameterType => ParameterType.Ip;
    }
}
