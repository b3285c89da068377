using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles
{
    [DataContract]
    public class StreamProfileDto
    {
        /// <summary>
        /// Mark the default profile in one of two ways: set IsDefault true with DefaultName empty
        /// on the chosen profile, or set DefaultName to that profile's name with IsDefault false.
        /// Parameters is one string that is stored unparsed.
        /// </summary>
        public StreamProfileDto(string name, string description, string parameters, string defaultName, bool isDefault)
        {
            Name = name;
            Description = description;
            Parameters = parameters;
            DefaultName = defaultName;
            IsDefault = isDefault;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Description { get; private set; }

        [DataMember]
        public string Parameters { get; private set; }

        /// <summary>
        /// The name of the stream profile used as default profile.
        /// </summary>
        /// <remarks>
        /// Set the value of this field to the profile name that should be used by default,
        /// and set <see cref="IsDefault"/> to <code>false</code>.
        /// </remarks>
        [DataMember]
        public string DefaultName { get; private set; }

        /// <summary>
        /// Specifies if the profile is a default profile.
        /// </summary>
        /// <remarks>
        /// Set this field to <code>true</code> on the profile that should be used by default
        /// and leave the <see cref="DefaultName"/> field empty.
        /// </remarks>
        [DataMember]
        public bool IsDefault { get; private set; }
    }
}
