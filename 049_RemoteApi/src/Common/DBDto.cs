/*
 * Abstract base for database-backed transfer objects that adds a nullable Id and Version to the
 * server id kept by Dto.
 */
#region Import Directives
using System;
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Data Transfer Object intended for database entities with Id and Version.
    /// </summary>
    [DataContract]
    public abstract class DBDto : Dto
    {
        /// <summary>
        /// Chains implicitly to Dto's parameterless constructor, so ServerId takes the value of the
        /// static ServerGuid at this moment.
        /// </summary>
        protected DBDto(int? id, int? version)
        {
            this.id = id; this.version = version;
        }

        protected DBDto(Guid serverId, int? id, int? version) : base(serverId)
        {
            this.id = id;
            this.version = version;
        }

        /// <summary>
        /// Leaves both Id and Version null.
        /// </summary>
        protected DBDto() : this(null, null)
        { }

        /// <summary>
        /// The private fields carry the DataMember attributes, so the serialized member names are
        /// the field names "version" and "id".
        /// </summary>
        [DataMember]
        private int? version;

        [DataMember]
        private int? id;

        public int? Id
        {
            get { return id; }
            set { id = value; }
        }

        public int? Version
        {
            get { return version; }
            set { version = value; }
        }
    }
}
