/*
 * Carries only the status code, reason phrase and success flag returned when a DTMF configuration
 * is removed.
 */
using System.Net;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class RemoveDtmfConfigurationResponseInfo : ResponseInfo
    {
        public RemoveDtmfConfigurationResponseInfo(HttpStatusCode httpStatusCode, string reasonPhrase, bool isValid)
            : base(httpStatusCode, reasonPhrase, isValid)
        {
        }
    }
}
