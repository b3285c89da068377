/*
 * Outcome of a firmware export: the model and version it concerned, plus a success flag. Values
 * come only from the constructor.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Firmware
{
    [DataContract]
    public class ExportFirmwareResultDto : Dto
    {
        [DataMember]
        public bool Success { get; private set; }

        [DataMember]
        public string CompatibleModel { get; private set; }

        [DataMember]
        public string FirmwareVersion { get; private set; }

        /// <summary>
        /// Takes model and version first and the success flag last, while the properties declare
        /// Success first.
        /// </summary>
        public ExportFirmwareResultDto(string compatibleModel, string firmwareVersion, bool success)
        {
            CompatibleModel = compatibleModel;
            FirmwareVersion = firmwareVersion;
            Success = success;
        }
    }
}
