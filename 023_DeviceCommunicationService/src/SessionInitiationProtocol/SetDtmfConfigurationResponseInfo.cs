/*
 * Adds the configuration id the device returned to the common response fields. SipApi leaves it
 * null when the reply cannot be parsed or lacks an id.
 */
using System.Net;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class SetDtmfConfigurationResponseInfo : ResponseInfo
    {
        public SetDtmfConfigurationResponseInfo(HttpStatusCode httpStatusCode,
            string reasonPhrase, bool isValid, string configurationId) :
            base(httpStatusCode, reasonPhrase, isValid)
        {
            ConfigurationId = configurationId;
        }

        public string ConfigurationId { get; }
    }
}
