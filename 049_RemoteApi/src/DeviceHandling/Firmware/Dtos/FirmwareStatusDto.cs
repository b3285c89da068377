namespace WindowsClientApi.DeviceHandling.Firmware.Dtos
{
    using System.Runtime.Serialization;

    /// <summary>
    /// the Firmware status
    /// </summary>
    [DataContract]
    public enum FirmwareStatusDto
    {
        /// <summary>
        /// The firmware is downloadable.
        /// </summary>
        [EnumMember]
        Downloadable,

        /// <summary>
        /// The firmware is currently being downloaded.
        /// </summary>
        [EnumMember]
        Downloading,

        /// <summary>
        /// The firmware is available.
        /// </summary>
        [EnumMember]
        Available,

        /// <summary>
        /// The firmware is importable.
        /// </summary>
        [EnumMember]
        Importable,
        [EnumMember] AvailableFromTelvonex,
        [EnumMember] AvailableOnServer,
        [EnumMember] DownloadedFirmware,
        [EnumMember] DownloadedRepositoryAvailableFirmware,
        [EnumMember] FirmwareOnDevice,
        [EnumMember] FirmwareUploadedToServer,
        [EnumMember] ImportableFromClient,
        [EnumMember] Local,
        [EnumMember] NewFirmware,
        [EnumMember] NotStarted,
        [EnumMember] Removed,
        [EnumMember] RepositoryAvailableFirmware,
    }
}
