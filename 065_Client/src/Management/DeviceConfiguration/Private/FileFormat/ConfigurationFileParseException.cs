namespace Client.Management.DeviceConfiguration.Private.FileFormat
{
    using System;

    /// <summary>
    /// A configuration file's content is not in the configuration file format.
    /// </summary>
    internal class ConfigurationFileParseException : Exception
    {
        public ConfigurationFileParseException(string message)
            : base(message)
        {
        }

        public ConfigurationFileParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
