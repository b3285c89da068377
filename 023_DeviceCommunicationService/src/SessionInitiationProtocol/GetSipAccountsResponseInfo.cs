/*
 * Adds the list of SIP accounts to the common response fields. SipApi passes an empty list instead
 * of null when the reply cannot be parsed or carries no list.
 */
using System.Collections.Generic;
using System.Net;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class GetSipAccountsResponseInfo : ResponseInfo
    {
        public GetSipAccountsResponseInfo(HttpStatusCode httpStatusCode, string reasonPhrase,
            bool isValid, List<SipAccountData> sipAccountsData) : base(httpStatusCode, reasonPhrase, isValid)
        {
            SipAccountsData = sipAccountsData;
        }

        public List<SipAccountData> SipAccountsData { get; }
    }
}
