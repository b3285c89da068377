namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Description of what automatic camera import is possible
    /// </summary>
    [DataContract]
    public enum AutomaticCameraImportDto
    {
        /// <summary>There is no possible automatic camera import</summary>
        [EnumMember]
        None,

        /// <summary>Automatic camera import in not possible</summary>
        [EnumMember]
        CannotBeImported,

        /// <summary>Some discovered cameras are already imported</summary>
        [EnumMember]
        SomeCamerasAlreadyAdded,

        /// <summary>Automatic camera import is possible</summary>
        [EnumMember]
        CanBeImported,

        /// <summary>The user does not have required privileges to import cameras</summary>
        [EnumMember]
        UserPrivilegesError
    }
}
