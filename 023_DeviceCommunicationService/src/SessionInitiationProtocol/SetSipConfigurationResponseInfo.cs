/*
 * Reports the outcome of a set-SIP-configuration call using only the status, reason phrase and
 * validity flag held by ResponseInfo.
 */
using System.Net;
namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class SetSipConfigurationResponseInfo : ResponseInfo
    {
        public SetSipConfigurationResponseInfo(HttpStatusCode httpStatusCode, string reasonPhrase, bool isValid)
            : base(httpStatusCode, reasonPhrase, isValid)
        {
        }
    }
}
