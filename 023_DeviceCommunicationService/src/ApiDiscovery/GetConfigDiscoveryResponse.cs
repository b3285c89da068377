/*
 * Result of config discovery plus the detected Capabilities flags, which are zero when the HTTP
 * call failed, and Capabilities stays settable after construction.
 */
using System.Net;

namespace DeviceCommunication.Service.ApiDiscovery
{
    public class GetConfigDiscoveryResponse : ResponseInfo
    {
        public GetConfigDiscoveryResponse(HttpStatusCode httpStatusCode, string reasonPhrase, bool isValid, Capabilities capabilities) :
            base(httpStatusCode, reasonPhrase, isValid)
        {
            Capabilities = capabilities;
        }

        public Capabilities Capabilities { get; set; }
    }
}
