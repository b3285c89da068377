using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    /// <summary>
    /// The rules a device sets for its passwords.
    /// </summary>
    [DataContract]
    public class DevicePasswordPolicyDto
    {
        public DevicePasswordPolicyDto(PasswordPolicies passwordPolicies)
        {
            PasswordPolicies = passwordPolicies;
        }

        [DataMember]
        public PasswordPolicies PasswordPolicies { get; private set; }
    }
}
