namespace Client.Common.LicenseHandling
{
    /// <summary>
    /// A device (camera or external device) for which we need to check license.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/> class.
        /// </summary>
        /// <param name="identifier">Unique identifier for the needed license group. Unique identifier based on device Id and
        /// channel for device used when asking management server for a license for the device.</param>
        /// <param name="name">Name of the device (camera or external device) that needs a license.</param>
        public Device(string identifier, string name)
        {
            // Both values are set only here and stored as given, with no null or empty check. A
            // Device does not change after construction.
            Identifier = identifier;
            Name = name;
        }

        /// <summary>
        /// Gets the unique device identifier as string.
        /// </summary>
        public string Identifier { get; private set; }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        public string Name { get; private set; }
    }
}
