/*
 * Describes a string parameter that differs from StringParameterDto only by reporting
 * ParameterType.HostName. Its value and maxLength go unchanged to the base constructor.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class HostNameParameterDto : StringParameterDto
    {
        public HostNameParameterDto(string fullName, string niceName, string groupName, string value, int? maxLength) : base(fullName, niceName, groupName, value, maxLength)
        {
        }

        public override ParameterType ParameterType => ParameterType.HostName;
    }
}
