namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The parameter type
    /// </summary>
    [DataContract]
    public enum ParameterType
    {
        /// <summary>
        /// The "bool" type.
        /// </summary>
        [EnumMember]
        Bool,

        /// <summary>
        /// The "enum" type.
        /// </summary>
        [EnumMember]
        Enum,

        /// <summary>
        /// The "int" type.
        /// </summary>
        [EnumMember]
        Int,

        /// <summary>
        /// The "ip" type.
        /// </summary>
        [EnumMember]
        Ip,

        /// <summary>
        /// The "iplist" type.
        /// </summary>
        [EnumMember]
        IpList,

        /// <summary>
        /// The "host name" type.
        /// </summary>
        [EnumMember]
        HostName,

        /// <summary>
        /// The "text area" type.
        /// </summary>
        [EnumMember]
        TextArea,

        /// <summary>
        /// The "password" type.
        /// </summary>
        [EnumMember]
        Password,

        /// <summary>
        /// The "string" type.
        /// </summary>
        [EnumMember]
        String,

        /// <summary>
        /// The "unknown" type.
        /// </summary>
        [EnumMember]
        UnknownType,
        [EnumMember] Boolean,
        [EnumMember] IpSubnet,
        [EnumMember] Unknown,
    }
}
