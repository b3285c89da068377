using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Plugins
{
    /// <summary>
    /// A facade call together with the server it is sent to.
    /// </summary>
    public sealed class RemoteCall
    {
        public RemoteCall(MethodCall methodCall, RemoteUri remoteUri)
        {
            MethodCall = methodCall;
            RemoteUri = remoteUri;
        }

        public MethodCall MethodCall { get; }

        public RemoteUri RemoteUri { get; }
    }
}
