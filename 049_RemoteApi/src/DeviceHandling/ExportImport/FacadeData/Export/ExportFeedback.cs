using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.ExportImport.FacadeData.Export
{
    /// <summary>
    /// The exported devices as a JSON text.
    /// </summary>
    [DataContract]
    public class ExportFeedback : Dto
    {
        [DataMember]
        public string JsonString { get; set; }
    }
}
