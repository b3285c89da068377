namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The list of protocol types.
    /// </summary>
    [DataContract]
    public enum ProtocolTypeDto
    {
        /// <summary>
        /// The protocol type is unknown.
        /// </summary>
        [EnumMember]
        Unknown,

        /// <summary>
        /// The HTTP protocol.
        /// </summary>
        [EnumMember]
        Http,

        /// <summary>
        /// The HTTPS protocol.
        /// </summary>
        [EnumMember]
        Https,

        /// <summary>
        /// The FTP protocol.
        /// </summary>
        [EnumMember]
        Ftp,

        /// <summary>
        /// The SMTP protocol.
        /// </summary>
        [EnumMember]
        Smtp,

        /// <summary>
        /// The TCP protocol.
        /// </summary>
        [EnumMember]
        Tcp,

        /// <summary>
        /// The network share protocol.
        /// </summary>
        [EnumMember]
        NetworkShare,
    }
}
