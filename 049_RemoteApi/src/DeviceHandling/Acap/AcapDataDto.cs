namespace WindowsClientApi.DeviceHandling.Acap
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Data used to describe a deployed device software package
    /// </summary>
    [DataContract]
    public class AcapDataDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="AcapDataDto" /> instance.
        /// </summary>
        /// <param name="name">Deployed device software package name</param>
        /// <param name="version">Deployed device software package version</param>
        public AcapDataDto(string name, string version)
        {
            // Name and version are stored as given, so a device may report either one as null.
            Name = name;
            Version = version;
        }

        /// <summary>
        /// Device software name
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// Device software version
        /// </summary>
        [DataMember]
        public string Version { get; private set; }
    }
}
