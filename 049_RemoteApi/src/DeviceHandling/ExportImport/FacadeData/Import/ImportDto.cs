using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.ExportImport.FacadeData.Import
{
    /// <summary>
    /// An export file's content and the MAC addresses of the devices in it to add to the server.
    /// </summary>
    [DataContract]
    public class ImportDto : Dto
    {
        public ImportDto(Guid serverId) : base(serverId)
        {
        }

        [DataMember]
        public string FileContentAsJsonString { get; set; }

        [DataMember]
        public string PassPhrase { get; set; }

        [DataMember]
        public IList<string> SelectedMacAddressesSorted { get; set; }
    }
}
