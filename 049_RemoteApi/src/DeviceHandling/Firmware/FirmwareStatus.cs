/*
 * Data-contract enum of the four firmware states: Downloadable, Downloading, Available and
 * Importable.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.Firmware
{
    [DataContract]
    public enum FirmwareStatus
    {
        [EnumMember] Downloadable,
        [EnumMember] Downloading,
        [EnumMember] Available,
        [EnumMember] Importable
    }
}
