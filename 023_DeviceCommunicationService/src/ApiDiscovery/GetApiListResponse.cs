/*
 * Carries the HTTP status, the reason phrase and the validity of an API list query, plus the
 * parsed entries. ApiList stays null when the two-argument constructor is used, which the service
 * does on HTTP or parse failure.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace DeviceCommunication.Service.ApiDiscovery
{
    public class GetApiListResponse : ResponseInfo
    {
        public GetApiListResponse(HttpResponseMessage httpResponseMessage, bool isValid, List<GetApiListResponseApiListItem> apiList) :
            base(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, isValid)
        {
            ApiList = apiList;
        }
        public GetApiListResponse(HttpResponseMessage httpResponseMessage, bool isValid) :
            base(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, isValid)
        {
        }

        public List<GetApiListResponseApiListItem> ApiList { get; }
    }
}
