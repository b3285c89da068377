/*
 * Describes a string parameter that differs from StringParameterDto only by reporting
 * ParameterType.Password. Every constructor argument passes unchanged to the base.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class PasswordParameterDto : StringParameterDto
    {
        public PasswordParameterDto(string fullName, string niceName, string groupName, string value, int? maxLength)
            : base(fullName, niceName, groupName, value, maxLength)
        {
        }

        public override ParameterType ParameterType => ParameterType.Password;
    }
}
