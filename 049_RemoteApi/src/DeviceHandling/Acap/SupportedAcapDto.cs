namespace WindowsClientApi.DeviceHandling.Acap
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Supported device functionality
    /// </summary>
    [DataContract]
    public enum SupportedAcapDto
    {
        /// <summary>
        /// Metadata
        /// </summary>
        [EnumMember]
        Metadata,

        /// <summary>
        /// VMD 2
        /// </summary>
        [EnumMember]
        Vmd2,

        /// <summary>
        /// VMD 4
        /// </summary>
        [EnumMember]
        Vmd4,
        [EnumMember] CodeExecutorOne,
        [EnumMember] ExampleApplicationOne,
        [EnumMember] WebToolkit,
    }
}
