namespace Client.Management.Acap.Private.UI
{
    /// <summary>
    /// Reads the name, version and id of a local ACAP package (.eap) file.
    /// </summary>
    internal interface IAcapFileParser
    {
        /// <summary>
        /// Throws <see cref="AcapFileParseException"/> when the file can't be read or holds no package configuration.
        /// </summary>
        AcapApplicationInfo GetApplicationFileInfo(string filePath);
    }
}
