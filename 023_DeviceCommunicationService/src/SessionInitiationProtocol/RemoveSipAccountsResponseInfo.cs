/*
 * Carries only the status code, reason phrase and success flag returned when a SIP account is
 * removed.
 */
using System.Net;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class RemoveSipAccountsResponseInfo : ResponseInfo
    {
        public RemoveSipAccountsResponseInfo(HttpStatusCode httpStatusCode, string reasonPhrase, bool isValid)
            : base(httpStatusCode, reasonPhrase, isValid)
        {
        }
    }
}
