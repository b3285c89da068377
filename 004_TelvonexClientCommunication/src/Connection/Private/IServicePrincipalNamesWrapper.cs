namespace Telvonex.ClientCommunication.Connection.Private
{
    /// <summary>
    /// Wrapper for service principal names win32 API
    /// </summary>
    internal interface IServicePrincipalNamesWrapper
    {
        /// <summary>
        /// Adds or updates serviceprincipalname for the given url
        /// </summary>
        /// <param name="address">Server address</param>
        /// <param name="hostname">Hostname of the server</param>
        /// <param name="httpPort">Port which was used to create uri in connection establishment</param>
        void AddOrUpdate(string address, string hostname, int httpPort);
    }
}
