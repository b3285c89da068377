using Telvonex.Remoting.Common;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Connection.Private
{
    /// <summary>
    /// Service for collecting information about the client
    /// </summary>
    internal interface IClientInformationService
    {
        /// <summary>
        /// Collect client information
        /// </summary>
        /// <returns>ClientInformationDto</returns>
        ClientInformationDto GetClientInformation();
    }
}
