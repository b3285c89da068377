using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.ExportImport.FacadeData.CheckImportedFileAndGetDataForUi
{
    /// <summary>
    /// A server's check of an export file: format and pass phrase, and the devices in the file in file order.
    /// </summary>
    [DataContract]
    public class CheckResultAndDataForUiFeedback : Dto
    {
        [DataMember]
        public bool FileFormatIncorrect { get; set; }

        [DataMember]
        public bool PassPhraseIncorrect { get; set; }

        /// <summary>
        /// Null when the file could not be read.
        /// </summary>
        [DataMember]
        public IList<DeviceDataForUi> Devices { get; set; }
    }
}
