/*
 * Carries the result of a get-SIP-configuration call: the HTTP status, reason phrase and validity
 * flag kept by ResponseInfo, plus the configuration data passed in.
 */
using System.Net;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class GetSipConfigurationResponseInfo : ResponseInfo
    {
        public SipConfigurationData SipConfigurationData { get; }

        public GetSipConfigurationResponseInfo(
            HttpStatusCode httpStatusCode,
            string reasonPhrase,
            bool isValid,
            SipConfigurationData sipConfigurationData)
            : base(httpStatusCode, reasonPhrase, isValid)
        {
            // Stored as given with no null check, so this property may be null.
            SipConfigurationData = sipConfigurationData;
        }
    }
}
