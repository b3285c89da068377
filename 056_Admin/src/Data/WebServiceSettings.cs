namespace Admin.Data
{
    /// <summary>
    /// May be passed as null to ServiceCommands.Save. None of these values, including the port, is
    /// checked in this class.
    /// </summary>
    public class WebServiceSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether web services are supposed to be used or not.
        /// </summary>
        public bool UseWebServices { get; set; }

        /// <summary>
        /// Gets or sets the port which the web services will listen to
        /// </summary>
        public int WebServicePort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether communication with ACS should be via ssl or not.
        /// </summary>
        public bool UseSsl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether communication with ACS may use metadata exchange or not.
        /// </summary>
        public bool UseMetadataExchange { get; set; }
    }
}
