using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.ExportImport.FacadeData.CheckImportedFileAndGetDataForUi
{
    /// <summary>
    /// An export file's content for a server to check.
    /// </summary>
    [DataContract]
    public class CheckResultAndDataForUiDto : Dto
    {
        public CheckResultAndDataForUiDto(Guid serverId) : base(serverId)
        {
        }

        [DataMember]
        public string FileContentAsJsonString { get; set; }

        [DataMember]
        public string PassPhrase { get; set; }
    }
}
