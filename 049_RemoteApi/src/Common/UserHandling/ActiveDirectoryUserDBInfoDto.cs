/*
 * Merges user rules and group rules into one serialized list of AuthorizationRuleDto, which
 * AllIdentities exposes; users come first, and each input keeps its order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class ActiveDirectoryUserDBInfoDto : Dto
    {
        /// <summary>
        /// Returns the stored list itself, so adding or removing through it changes this object.
        /// </summary>
        public IList<AuthorizationRuleDto> AllIdentities => this.allIdentities;

        [DataMember]
        private IList<AuthorizationRuleDto> allIdentities;

        public ActiveDirectoryUserDBInfoDto(IList<UserAuthorizationRuleDto> windowUsers,
                                            IList<GroupAuthorizationRuleDto> windowsGroups)
        {
            this.allIdentities = new List<AuthorizationRuleDto>();
            // A null windowUsers or windowsGroups argument throws here when enumerated; empty
            // lists just add nothing.
            foreach (UserAuthorizationRuleDto adUser in windowUsers)
            {
                this.allIdentities.Add(adUser);
            }
            foreach (GroupAuthorizationRuleDto adUser in windowsGroups)
            {
                this.allIdentities.Add(adUser);
            }
        }

        public ActiveDirectoryUserDBInfoDto()
        {
            this.allIdentities = new List<AuthorizationRuleDto>();
        }
    }
}
