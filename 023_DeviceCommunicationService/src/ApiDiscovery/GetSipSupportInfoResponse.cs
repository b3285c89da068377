/*
 * Status of the call-service capability query plus SIP support, which is false whenever the reply
 * could not be obtained or parsed.
 */
using System.Net.Http;

namespace DeviceCommunication.Service.ApiDiscovery
{
    public class GetSipSupportInfoResponse : ResponseInfo
    {
        public GetSipSupportInfoResponse(HttpResponseMessage httpResponseMessage, bool isValid,bool isSipSupported) :
            base(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, isValid)
        {
            IsSipSupported = isSipSupported;
        }

        public bool IsSipSupported { get; }
    }
}
