using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.ExportImport.FacadeData.Export
{
    /// <summary>
    /// What to export from the server: all devices (or the listed MAC addresses), and the server's own
    /// identity written into the file.
    /// </summary>
    [DataContract]
    public class ExportDto : Dto
    {
        public ExportDto(Guid serverId) : base(serverId)
        {
        }

        /// <summary>
        /// Null: the file is not encrypted.
        /// </summary>
        [DataMember]
        public string PassPhraseOrNull { get; set; }

        /// <summary>
        /// Null: every device of the server.
        /// </summary>
        [DataMember]
        public IList<string> SortedListsOfMacAddressesToIncludeOrNullForAll { get; set; }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public string ServerAddress { get; set; }

        [DataMember]
        public string ServerIpAddress { get; set; }
    }
}
