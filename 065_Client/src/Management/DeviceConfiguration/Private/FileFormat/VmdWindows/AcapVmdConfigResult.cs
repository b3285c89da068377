namespace Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows
{
    /// <summary>
    ///     Contains information about the parsing result of one motion detection application's configuration.
    /// </summary>
    internal class AcapVmdConfigResult
    {
        public AcapVmdConfigResult(bool hasResult, AcapVmdConfig config)
        {
            this.HasResult = hasResult;
            this.Config = config;
        }

        /// <summary>
        ///     Gets a value indicating whether the file has a section for the application.
        /// </summary>
        public bool HasResult { get; private set; }

        /// <summary>
        ///     Gets the configuration.
        /// </summary>
        public AcapVmdConfig Config { get; private set; }
    }
}
