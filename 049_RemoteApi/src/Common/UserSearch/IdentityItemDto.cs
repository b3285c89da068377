/*
 * Immutable transfer object describing one user or group identity: names, domain, directory path
 * and security identifier, with the server id taken from Dto.ServerGuid.
 */
#region Import Directives
using System.Runtime.Serialization;
#endregion
namespace WindowsClientApi.Common.UserSearch
{
    [DataContract]
    public class IdentityItemDto : Dto
    {
        public IdentityItemDto(string commonName, string domain, bool isGroup, string path, string sid, string userName)
        {
            CommonName = commonName;
            IsGroup = isGroup;
            Domain = domain;
            Path = path;
            Sid = sid;
            UserName = userName;
        }

        [DataMember]
        public string CommonName { get; private set; }

        [DataMember]
        public string Domain { get; private set; }

        [DataMember]
        public bool IsGroup { get; private set; }

        /// <summary>
        /// No constructor parameter sets this property, so a newly built instance reports false; it
        /// holds another value only after deserialization.
        /// </summary>
        [DataMember]
        public bool IsLocalServerIdentity { get; private set; }

        [DataMember]
        public string Path { get; private set; }

        [DataMember]
        public string UserName { get; private set; }

        [DataMember]
        public string Sid { get; private set; }
    }
}
