namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The verify credentials status.
    /// </summary>
    [DataContract]
    public enum CredentialStatus
    {
        /// <summary>Unknown credentials status</summary>
        [EnumMember]
        Unknown,

        /// <summary>Invalid credentials</summary>
        [EnumMember]
        Invalid,

        /// <summary>Digest not supported</summary>
        [EnumMember]
        DigestNotSupported,

        /// <summary>Valid credentials</summary>
        [EnumMember]
        Valid,

        // Values the newer client pages use.
        [EnumMember] HashNotSupported,
        [EnumMember] AuthenticationRequired,
        [EnumMember] DefaultPasswordNeedsToBeChanged,
        // The add-device wizard's status of a device model that has no password at all.
        [EnumMember] ModelWithoutPassword,
        None = Unknown,
        // The names the add-device pages give the same values.
        Verified = Valid,
        InvalidCredentials = Invalid,
        AuthenticationFailed = Invalid,
        // The old add-device wizard's names.
        Ok = Valid,
        NoCredentials = AuthenticationRequired
    }
}
