/*
 * Describes a string parameter that differs from StringParameterDto only by reporting
 * ParameterType.IpList. Its constructor passes every argument unchanged to the base.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class IpListParameterDto : StringParameterDto
    {
        public IpListParameterDto(string fullName, string niceName, string groupName, string value, int? maxLength)
            : base(fullName, niceName, groupName, value, maxLength)
        {
        }

        public override ParameterType ParameterType => ParameterType.IpList;
    }
}
