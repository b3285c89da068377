/*
 * Shapes of a GraphQL reply: arrays of parsed data items and errors, where each error has a
 * message and an extensions code. GraphQlConverter fills these by hand.
 */
using Newtonsoft.Json;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    public class GraphQlResponse<T>
    {
        [JsonProperty(PropertyName = "errors")]
        public GraphQlError[] Errors { get; set; }

        [JsonProperty(PropertyName = "data")]
        public T[] Data { get; set; }
    }

    public class GraphQlError
    {
        [JsonProperty(Required = Required.Always)]
        public string Message { get; set; }

        public GraphQlErrorExtensions Extensions { get; set; }
    }

    public class GraphQlErrorExtensions
    {
        public string Code { get; set; }
    }
}
