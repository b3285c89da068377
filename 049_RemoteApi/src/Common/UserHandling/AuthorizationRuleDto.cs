/*
 * Base type for an authorization rule that ties a Windows identity (name, domain, SID) to a set of
 * roles, stored with an id and version. The KnownType attributes let a serialized list typed as
 * this base class carry and restore user and group rules as their concrete types, so a new
 * subclass must be listed there as well. Each subclass supplies IdentityDetails from its own extra
 * field.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    [KnownType(typeof(UserAuthorizationRuleDto))]
    [KnownType(typeof(GroupAuthorizationRuleDto))]
    public abstract class AuthorizationRuleDto : DBDto
    {
        public abstract string IdentityDetails { get; }

        protected AuthorizationRuleDto(int id, int version, string name, string domain, string sid, bool isLocal, bool isProtected)
            : base(id, version)
        {
            this.name = name;
            this.domain = domain;
            this.sid = sid;
            this.isLocal = isLocal;
            // Roles always start empty; callers fill them or replace the collection through Roles.
            this.roles = new RolesCollectionDto();
            this.isProtected = isProtected;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string Domain
        {
            get
            {
                return this.domain;
            }
            set
            {
                this.domain = value;
            }
        }
        public string Sid
        {
            get
            {
                return this.sid;
            }
            set
            {
                this.sid = value;
            }
        }

        public RolesCollectionDto Roles
        {
            get
            {
                return this.roles;
            }
            set
            {
                this.roles = value;
            }
        }

        /// <summary>
        /// IsLocal and IsProtected have no setters and keep their constructor values.
        /// </summary>
        public bool IsLocal
        {
            get
            {
                return this.isLocal;
            }
        }

        /// <summary>
        /// Needs both values nonzero: Id 7 with Version 0 gives false, and Id 7 with Version 2
        /// gives true.
        /// </summary>
        public bool IsTrusted => Id != 0 && Version != 0;

        public bool IsProtected
        {
            get
            {
                return this.isProtected;
            }
        }

        /// <summary>
        /// The serialized names come from these private fields, so renaming one changes the data
        /// contract.
        /// </summary>
        [DataMember]
        private string name;
        [DataMember]
        private string domain;
        [DataMember]
        private RolesCollectionDto roles;
        [DataMember]
        private bool isLocal;
        [DataMember]
        private string sid;
        [DataMember]
        private bool isProtected;
    }
}
