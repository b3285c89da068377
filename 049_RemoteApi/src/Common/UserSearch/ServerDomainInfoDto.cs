#region Import Directives
using System.Runtime.Serialization;
#endregion
namespace WindowsClientApi.Common.UserSearch
{
    [DataContract]
    public class ServerDomainInfoDto : Dto
    {
        /// <summary>
        /// ServerId comes from Dto.ServerGuid. The domain name is stored unchecked.
        /// </summary>
        public ServerDomainInfoDto(string domainName)
        {
            DomainName = domainName;
        }
        [DataMember]
        public string DomainName { get; private set; }

        /// <summary>
        /// True when the server is set up to search Entra ID identities.
        /// </summary>
        [DataMember]
        public bool IsEntraConfigured { get; set; }
    }
}
