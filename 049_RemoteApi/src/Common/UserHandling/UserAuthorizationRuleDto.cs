/*
 * A user authorization rule: the base rule plus the user's full name, which also serves as its
 * IdentityDetails.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class UserAuthorizationRuleDto : AuthorizationRuleDto
    {
        [DataMember]
        private string fullName;

        public string FullName
        {
            get
            {
                return this.fullName;
            }
            set
            {
                this.fullName = value;
            }
        }

        public override string IdentityDetails => FullName;

        public UserAuthorizationRuleDto(int id, int version, string name, string domain, string sid, bool isLocal, string fullName, bool isProtected)
            : base(id, version, name, domain, sid, isLocal, isProtected)
        {
            // Set through the property rather than the field; the property only stores the value,
            // so the effect is the same.
            FullName = fullName;
        }
    }
}
