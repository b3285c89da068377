namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// Information about an address. Containing the individual information.
    /// </summary>
    internal class AddressInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddressInformation"/> class.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="port">The port.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="isO3CDevice">True indicates that it's a cloud device.</param>
        public AddressInformation(string address, int port, string username, string password, bool isO3CDevice = false)
        {
            // Port is -1 and Username and Password are null when the parser could not read the
            // text. IsO3CDevice can only be set here, while the other values stay settable after
            // construction.
            Address = address;
            Port = port;
            Username = username;
            Password = password;
            IsO3CDevice = isO3CDevice;
        }

        /// <summary>
        /// Gets ip-address or hostname (FQDN).
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Gets the port on the address.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets the username for demanded authentication.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets the password for demanded authentication.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets a value indicating whether the address information belongs to cloud device.
        /// If this is true, the <see cref="Address"/> will maintain state/location information.
        /// </summary>
        public bool IsO3CDevice { get; }
    }
}
