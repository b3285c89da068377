using System.Threading.Tasks;

namespace Telvonex.ClientCommunication.Connection.Private
{
    /// <summary>
    /// Service that registers the Service Principal Name to the Security store
    /// </summary>
    internal interface IServicePrincipalNameService
    {
        /// <summary>
        /// Register SPN
        /// </summary>
        /// <param name="address">Address to the server</param>
        /// <param name="httpPort">Http port</param>
        /// <returns>Asynchronous result</returns>
        Task RegisterServicePrincipalNameAsync(string address, int httpPort);
    }
}
