/*
 * Holds the list of trusted identities as base-type rules; it starts empty, and the setter
 * replaces the whole list, null included.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class AuthorizationRulesDto : Dto
    {
        [DataMember]
        private IList<AuthorizationRuleDto> trustedIdentities = new List<AuthorizationRuleDto>();

        public IList<AuthorizationRuleDto> TrustedIdentities
        {
            get { return this.trustedIdentities; }
            set { this.trustedIdentities = value; }
        }
    }
}
