/*
 * Data contract for one firmware available for download: the model it fits, its version and a
 * path. All three are strings set only through the constructor.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Firmware
{
    [DataContract]
    public class DownloadableFirmwareDto : Dto
    {
        [DataMember]
        public string CompatibleModel { get; private set; }

        [DataMember]
        public string Version { get; private set; }

        [DataMember]
        public string Path { get; private set; }

        public DownloadableFirmwareDto(string compatibleModel, string version, string path)
        {
            CompatibleModel = compatibleModel;
            Version = version;
            Path = path;
        }
    }
}
