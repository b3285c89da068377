/*
 * Adds the account id from the device's reply to the common response fields. The id is null when
 * SipApi could not parse one.
 */
using System.Net;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class SetSipAccountResponseInfo : ResponseInfo
    {
        public SetSipAccountResponseInfo(HttpStatusCode httpStatusCode, string reasonPhrase, 
            bool isValid, string accountId) :
            base(httpStatusCode, reasonPhrase, isValid)
        {
            AccountId = accountId;
        }

        public string AccountId { get; }
    }
}
