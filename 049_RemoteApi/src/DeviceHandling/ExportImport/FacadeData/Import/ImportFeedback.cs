using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.ExportImport.FacadeData.Import
{
    [DataContract]
    public class ImportFeedback : Dto
    {
        [DataMember]
        public bool FileFormatIncorrect { get; set; }

        [DataMember]
        public bool Success { get; set; }
    }
}
