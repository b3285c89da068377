#region Import Directives
using System.Runtime.Serialization;
#endregion

namespace WindowsClientApi.Common
{
    [DataContract]
    public class ContactInfoDto : Dto
    {
        /// <summary>
        /// The base constructor stamps ServerId from Dto.ServerGuid. All values are stored
        /// unchecked.
        /// </summary>
        public ContactInfoDto(string address, int port, string userName, string password, string interfaceId)
        {
            Address = address;
            Port = port;
            UserName = userName;
            Password = password;
            // May be null when no specific interface is needed. It can also be set after
            // construction.
            InterfaceId = interfaceId;
        }

        [DataMember]
        public string Address { get; private set; }

        [DataMember]
        public int Port { get; private set; }

        [DataMember]
        public string UserName { get; private set; }

        /// <summary>
        /// Dto.ToString skips the property named Password, so this value does not appear in that
        /// output.
        /// </summary>
        [DataMember]
        public string Password { get; private set; }

        /// <summary>
        /// Set only if a specific HW address is needed.
        /// 
        /// Used, for example, when a cameraapi-host is costom changed (via ONVIF).
        /// Then we need to be able to lock down the address to a specific interface
        /// id to prevent it from malfunctioning.
        /// </summary>
        [DataMember]
        public string InterfaceId { get; set; }
    }
}
