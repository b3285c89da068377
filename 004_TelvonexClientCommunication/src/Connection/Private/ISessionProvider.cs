using System.Collections.Generic;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Connection.Private
{
    /// <summary>
    /// Service responsible for creating TCP or HTTP sessions based on the selected conditions
    /// </summary>
    internal interface ISessionProvider
    {
        /// <summary>
        /// Based on the selected parameters create TCP or HTTP session
        /// </summary>
        /// <param name="logOnDto">Contains credentials for signing in to the API</param>
        /// <param name="communicationType">Chosen communication type.</param>
        /// <param name="port">Chosen port.</param>
        /// <param name="failedConnectionAttempts">Failed connection attempts prior to the session's communication type.</param>
        /// <param name="remoteEndPoint">Information of the remote endpoint for websocket communicaton session endpoint</param>
        /// <returns>Provided Session</returns>
        ISession Provide(
            LogOnDto logOnDto,
            CommunicationType communicationType,
            int port,
            IReadOnlyList<(CommunicationType Type, int Port)> failedConnectionAttempts,
            RemoteUri remoteEndPoint);
    }
}
