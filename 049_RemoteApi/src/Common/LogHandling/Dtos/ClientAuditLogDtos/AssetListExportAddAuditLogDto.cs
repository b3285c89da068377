using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos
{
    /// <summary>
    /// The asset list was exported to a file.
    /// </summary>
    [DataContract]
    public class AssetListExportAddAuditLogDto : AddAuditLogDto
    {
        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public DateTime ExportTime { get; set; }
    }
}
