/*
 * Data contract for a list of firmware records, an optional time of the latest update, and a map
 * from each HardwareId key to a list of model strings. It is built on Dto with a server id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Firmware
{
    [DataContract]
    public class LatestFirmwaresDto : Dto
    {
        public LatestFirmwaresDto(Guid serverId, IList<FirmwareDto> firmwares, DateTime? latestUpdate, IDictionary<string, IList<string>> hardwareIdToModelDictionary)
            : base(serverId)
        {
            Firmwares = firmwares;
            LatestUpdate = latestUpdate;
            HardwareIdToModelDictionary = hardwareIdToModelDictionary;
        }

        /// <summary>
        /// Chains to the full constructor with ServerGuid as the server id.
        /// </summary>
        public LatestFirmwaresDto(IList<FirmwareDto> firmwares, DateTime? latestUpdate, IDictionary<string, IList<string>> hardwareIdToModelDictionary)
            :this(ServerGuid, firmwares, latestUpdate, hardwareIdToModelDictionary)
        {
        }

        [DataMember]
        public IList<FirmwareDto> Firmwares { get; private set; }

        [DataMember]
        public DateTime? LatestUpdate { get; private set; }

        /// <summary>
        /// The data contract serializer sends a dictionary as a list of key/value entries; the
        /// lists inside are stored by reference, not copied.
        /// </summary>
        [DataMember]
        public IDictionary<string, IList<string>> HardwareIdToModelDictionary { get; private set; } 
    }
}
