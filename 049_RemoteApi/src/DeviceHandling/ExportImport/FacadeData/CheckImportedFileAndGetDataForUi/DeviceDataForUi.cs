using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.ExportImport.FacadeData.CheckImportedFileAndGetDataForUi
{
    /// <summary>
    /// A device of an export file, and whether the checking server already has its address or MAC address.
    /// </summary>
    [DataContract]
    public class DeviceDataForUi
    {
        [DataMember]
        public string MacAddress { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string ProductType { get; set; }

        [DataMember]
        public IList<string> Tags { get; set; }

        [DataMember]
        public bool AddressAlreadyPresentAtServer { get; set; }

        [DataMember]
        public bool MacAddressAlreadyPresentAtServer { get; set; }
    }
}
