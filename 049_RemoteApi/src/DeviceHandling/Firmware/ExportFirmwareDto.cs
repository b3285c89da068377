/*
 * Request to export a firmware, named by compatible model and version, to a file identified by a
 * Guid handle. Unlike its neighbours, it does not derive from Dto.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Firmware
{
    [DataContract]
    public class ExportFirmwareDto 
    {
        [DataMember]
        public string CompatibleModel { get; private set; }
        
        [DataMember]
        public string FirmwareVersion { get; private set; }
        
        [DataMember]
        public Guid FileHandle { get; private set; }

        public ExportFirmwareDto(string compatibleModel, string firmwareVersion,Guid fileHandle)
        {
            CompatibleModel = compatibleModel;
            FirmwareVersion = firmwareVersion;
            // The handle is stored as given; no empty-Guid check is made here.
            FileHandle = fileHandle;
        }

    }
}
