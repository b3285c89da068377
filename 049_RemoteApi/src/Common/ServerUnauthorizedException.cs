#region Import Directives
using System;
using System.ServiceModel;
#endregion

namespace WindowsClientApi.Common
{
    /// <summary>
    /// Thrown if, for example, a user tries to connect to a server he has no valid access to.
    /// </summary>
    [Serializable]
    public class ServerUnauthorizedException : CommunicationException
    {
        /// <summary>
        /// Derives from CommunicationException, so handlers that catch WCF communication failures
        /// also catch this.
        /// </summary>
        public ServerUnauthorizedException(string message) : base(message)
        {
        }

        public ServerUnauthorizedException(string message, Exception exception) : base(message, exception)
        {
        }
    }
}
