/*
 * A group authorization rule: the base rule plus a group details string, with the shared identity
 * fields passed on to the base constructor.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class GroupAuthorizationRuleDto : AuthorizationRuleDto
    {
        [DataMember]
        private string groupDetails;

        public string GroupDetails
        {
            get
            {
                return this.groupDetails;
            }
            set
            {
                this.groupDetails = value;
            }
        }

        /// <summary>
        /// Group rules report GroupDetails where user rules report FullName.
        /// </summary>
        public override string IdentityDetails => GroupDetails;

        public GroupAuthorizationRuleDto(int id, int version, string name, string domain, string sid, bool isLocal, string groupDetails, bool isProtected)
            : base(id, version, name, domain, sid, isLocal, isProtected)
        {
            this.groupDetails = groupDetails;
        }
    }
}
