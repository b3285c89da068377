/*
 * Shapes the get-SIP-accounts exchange. The request property starts as an empty object, so the
 * request serializes as {"axcall:GetSIPAccounts":{}}. The response lists accounts under
 * "SIPAccount".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.SessionInitiationProtocol.RequestResponse
{
    public class GetSipAccountsRequestJson
    {
        [JsonPropertyName("axcall:GetSIPAccounts")]
        public AxcallGetSipAccounts AxcallGetSipAccounts { get; set; } = new AxcallGetSipAccounts();
    }

    public class AxcallGetSipAccounts
    {
    }

    public class GetSipAccountsResponseJson
    {
        [JsonPropertyName("SIPAccount")]
        public List<SipAccountJson> SipAccountJson { get; set; }
    }
}
