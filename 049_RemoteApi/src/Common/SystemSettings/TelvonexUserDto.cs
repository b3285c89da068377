/*
 * Data contract for a user name plus a flag that says whether a password exists. The password
 * itself is not carried, unlike TelvonexIdentityDto.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Common.SystemSettings
{
    [DataContract]
    public class TelvonexUserDto : Dto
    {
        public TelvonexUserDto(string userName, bool hasPassword)
        {
            UserName = userName;
            HasPassword = hasPassword;
        }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember] 
        public bool HasPassword { get; private set; }
    }
}
