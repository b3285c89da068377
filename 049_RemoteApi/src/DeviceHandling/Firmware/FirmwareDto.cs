/*
 * Data contract for one firmware record, built on DBDto with a server id, an optional id and an
 * optional version. On top of these it adds version text, model, size, a download Uri and a
 * status.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Firmware
{
    [DataContract]
    public class FirmwareDto : DBDto
    {
        /// <summary>
        /// The server id, id and version go to the DBDto base; id, version and size may be null.
        /// </summary>
        public FirmwareDto(Guid serverId, int? id, int? version, string compatibleModel, string firmwareVersion, int? size, Uri url, FirmwareStatus status) 
            : base(serverId, id, version)
        {
            CompatibleModel = compatibleModel;
            FirmwareVersion = firmwareVersion;
            Size = size;
            Url = url;
            Status = status;
        }

        /// <summary>
        /// Same as the full constructor, but fills the server id from ServerGuid, a static member
        /// visible to this class.
        /// </summary>
        public FirmwareDto(int? id, int? version, string compatibleModel, string firmwareVersion, int? size, Uri url, FirmwareStatus status) 
            :this(ServerGuid, id, version, compatibleModel, firmwareVersion, size, url, status)
        {
        }

        [DataMember]
        public string FirmwareVersion { get; private set; }
     

        [DataMember]
        public string CompatibleModel { get; private set; }

        [DataMember]
        public int? Size { get; private set; }

        [DataMember]
        public Uri Url { get; private set; }
        
        [DataMember]
        public FirmwareStatus Status { get; private set; }
    }
}
