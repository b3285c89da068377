namespace Client.Management.DeviceConfiguration.Private.FileFormat.StreamProfiles
{
    /// <summary>
    ///     Stream profile.
    /// </summary>
    internal class StreamProfile
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="StreamProfile" />.
        /// </summary>
        /// <param name="name">Name of the stream profile.</param>
        /// <param name="description">Description of the stream profile.</param>
        /// <param name="parameters">Parameters of the stream profile.</param>
        /// <param name="defaultName">Default name of the stream profile.</param>
        /// <param name="isDefault">Defines whether this profile should be a default profile.</param>
        public StreamProfile(
            string name,
            string description,
            string parameters,
            string defaultName,
            bool isDefault)
        {
            // DefaultName only carries meaning when isDefault is true. The parser passes an empty
            // string for non-default profiles, and the writer omits it for them. Parameters is one
            // opaque string that is written and read unchanged.
            this.Name = name;
            this.Description = description;
            this.Parameters = parameters;
            this.DefaultName = defaultName;
            this.IsDefault = isDefault;
        }

        /// <summary>
        ///     Gets the name of the stream profile.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///     Gets the description of the stream profile.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        ///     Gets the stream profile parameters.
        /// </summary>
        public string Parameters { get; private set; }

        /// <summary>
        ///     Gets the default name.
        /// </summary>
        public string DefaultName { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether this profile should be a default profile.
        /// </summary>
        public bool IsDefault { get; private set; }
    }
}
