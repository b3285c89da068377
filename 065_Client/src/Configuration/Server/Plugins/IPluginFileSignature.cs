namespace Client.Configuration.Server.Plugins
{
    /// <summary>
    /// Contains signature checks that can be verified by a third party.
    /// </summary>
    public interface IPluginFileSignature
    {
        /// <summary>
        /// Checks if the signature used to sign the file on the client is verifiable.
        /// </summary>
        bool IsVerifiable(string pluginPath);
    }
}
