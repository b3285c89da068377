#region Import Directives
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
#endregion

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// The outer data class that contains the discovered cameras to be auto imported as well as
    /// data about the available options
    /// </summary>
    [DataContract]
    public class AutomaticCameraConfigDto:Dto
    {
        /// <summary>
        /// Information about what can be automatically imported to ACS (i.e. Add all cameras or Add multichannel cameras)
        /// </summary>
        [DataMember]
        public AutomaticCameraImportDto AutomaticImportPossible { get; set; }
        /// <summary>
        /// The container data class - Containsthe actual discovered cameras
        /// </summary>
        [DataMember]
        public IList<DiscoveredCameraDto> DiscoveredCameras { get; set; }
    }
}
