/*
 * A WebClient whose requests open their connections from a fixed local endpoint, time out after 5
 * seconds and have a connection lease of zero. Binding goes through the service point's
 * BindIPEndPointDelegate, which is consulted on each connection attempt.
 */
using System.Diagnostics;
using System.Net;

namespace Telvonex.Net
{
    internal class LocalWebClient : WebClient
    {
        private  const int ForceConnectionClosedTimeout = 0;
        private  const int RequestTimeout = 5000;
        private const int MaximumNumberOfRetries = 1000;

        private readonly IPEndPoint localReceivingEndPoint;

        public LocalWebClient(IPEndPoint localReceivingEndPoint)
        {
            this.localReceivingEndPoint = localReceivingEndPoint;
        }

        protected override WebRequest GetWebRequest(System.Uri address)
        {
            var webRequest = (HttpWebRequest)base.GetWebRequest(address);
            // The delegate is set on the ServicePoint, which requests to the same host share, so
            // it also affects other requests there.
            webRequest.ServicePoint.BindIPEndPointDelegate = BindIPEndPointCallback;
            // A lease timeout of zero closes the connection after the request instead of keeping
            // it for reuse.
            webRequest.ServicePoint.ConnectionLeaseTimeout = ForceConnectionClosedTimeout;
            webRequest.Timeout = RequestTimeout;
            return webRequest;
        }

        [DebuggerNonUserCode]
        private IPEndPoint BindIPEndPointCallback(ServicePoint servicePoint, IPEndPoint remoteEndPoint, int retryCount)
        {
            // Returns the same endpoint for retry counts 0 through 1000, then gives up with a
            // WebException.
            if (retryCount <= MaximumNumberOfRetries)
            {
                return localReceivingEndPoint;
            }

            throw new WebException("Could not bind to local endpoint");
        }
    }
}
