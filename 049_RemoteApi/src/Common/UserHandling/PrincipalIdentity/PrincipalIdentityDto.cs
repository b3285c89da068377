/*
 * Gathers what is known about one principal: its names, domain and SID, its combined permissions,
 * the trusted identity for the user itself and those for its groups, and a local security mode
 * flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling.PrincipalIdentity
{
    [DataContract]
	public class PrincipalIdentityDto : DBDto
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Domain { get; set; }

        [DataMember]
        public string LongName { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public TotalUserPermissionsDto TotalPermissions { get; set; }

        [DataMember]
        public string UserSid { get; set; }

        [DataMember]
        public TrustedIdentityDto TrustedUserIdentity { get; set; }

        [DataMember]
        public IList<TrustedIdentityDto> TrustedGroupIdentities { get; private set; }

        [DataMember]
        public bool LocalSecurityModeEnabled { get; set; }

        /// <summary>
        /// Id and version may be null and go to the base as given. The user's trusted identity
        /// starts null, the group list starts empty and TotalPermissions is left unset. Callers add
        /// to the group list, since it has no public setter.
        /// </summary>
        public PrincipalIdentityDto(string userName, string domain, string longName, string fullName, string userSid, int? id, int? version)
            : base(id, version)
        {
            UserName = userName;
            Domain = domain;
            LongName = longName;
            FullName = fullName;
            UserSid = userSid;
            TrustedUserIdentity = null;
            TrustedGroupIdentities = new List<TrustedIdentityDto>();
        }
    }
}
