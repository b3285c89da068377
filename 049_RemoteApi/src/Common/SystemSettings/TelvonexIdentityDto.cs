/*
 * Data contract pairing a user name with a password. Both are data members, so the password is
 * serialized as given. FirmwareSettingsDto carries it as Identity.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Common.SystemSettings
{
    [DataContract]
    public class TelvonexIdentityDto : Dto
    {
        public TelvonexIdentityDto(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string Password { get; private set; }
    }
}
