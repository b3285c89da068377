using System.Net;
using System.Threading;

namespace Telvonex.Remoting.Server
{
    /// <summary>
    /// The caller of the facade call being served, for the facade implementations.
    /// </summary>
    public static class RemotingContext
    {
        private static readonly AsyncLocal<NetworkCredential> caller = new AsyncLocal<NetworkCredential>();

        /// <summary>
        /// Credentials the current call was made with (already accepted by the host).
        /// </summary>
        public static NetworkCredential Caller
        {
            get => caller.Value;
            internal set => caller.Value = value;
        }
    }
}
