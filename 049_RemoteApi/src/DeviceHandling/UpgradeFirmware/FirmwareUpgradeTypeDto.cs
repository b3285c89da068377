using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.UpgradeFirmware
{
    /// <summary>
    /// How the device is upgraded: keeping its settings, or resetting them to factory defaults.
    /// </summary>
    [DataContract]
    public enum FirmwareUpgradeTypeDto
    {
        [EnumMember]
        StandardUpgrade,

        [EnumMember]
        FactoryDefault,
    }
}
