using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// The response from the http notification request. 
    /// </summary> 
    [DataContract]
    public class HttpNotificationResponseDto
    {
        /// <summary>
        /// Creates a new instance of the <see cref="HttpNotificationResponseDto"/> type
        /// </summary>
        public HttpNotificationResponseDto(StatusCodeType statusCode, string response)
		{
            // StatusCode changes only through this constructor or deserialization. Response has a
            // public setter and can be replaced later. The class does not derive from Dto.
            StatusCode = statusCode;
            Response = response;
		}

        /// <summary>
        /// Represents the status code of the response
        /// </summary>
        [DataMember]
        public StatusCodeType StatusCode { get; private set; }

        /// <summary>
        /// Represents the content of the response
        /// </summary>
        [DataMember]
        public string Response { get; set; }

    }
}
