/*
 * An unchangeable record of an authorization rule id with its SID, name and admin flag. The
 * constructor sets all four, the properties only read them, and serialization works on the private
 * fields.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling.PrincipalIdentity
{
    [DataContract]
	public class TrustedIdentityDto : Dto
    {
        [DataMember]
        private int authorizationRuleId;

        [DataMember]
        private string sid;

        [DataMember]
        private string name;

        /// <summary>
        /// Fixed at construction like the other fields, so a different admin flag needs a new
        /// instance.
        /// </summary>
        [DataMember]
        private bool isAdmin;

        public int AuthorizationRuleId
        {
            get { return this.authorizationRuleId; }
        }

        public string Sid
        {
            get { return this.sid; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public bool IsAdmin
        {
            get { return this.isAdmin; }
        }

        public TrustedIdentityDto(int authorizationRuleId, string sid, string name, bool isAdmin)
        {
            this.authorizationRuleId = authorizationRuleId;
            this.sid = sid;
            this.name = name;
            this.isAdmin = isAdmin;
        }
    }
}
