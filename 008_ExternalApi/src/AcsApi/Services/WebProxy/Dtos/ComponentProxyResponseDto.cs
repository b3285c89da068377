/*
 * Packages a proxied component response, with its status, headers and payload, for data-contract
 * serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Net;

namespace ExternalApi.AcsApi.Services.WebProxy.Dtos
{
    [DataContract]
    public class ComponentProxyResponseDto
    {
        /// <summary>
        /// This field has no DataMember, so the raw enum is not serialized. Both properties below
        /// derive from it: HttpStatusCode.NotFound gives 404 and "NotFound", and an unnamed value
        /// 599 gives 599 and "599".
        /// </summary>
        private readonly HttpStatusCode statusCode;

        public ComponentProxyResponseDto(HttpStatusCode statusCode, IReadOnlyDictionary<string, string> headers, object payload)
        {
            this.statusCode = statusCode;
            Headers = headers;
            Payload = payload;
        }

        [DataMember]
        public int StatusCode => (int)statusCode;

        [DataMember]
        public string StatusCodeText => statusCode.ToString();

        [DataMember]
        public IReadOnlyDictionary<string, string> Headers { get; }

        [DataMember]
        public object Payload { get; }
    }
}
