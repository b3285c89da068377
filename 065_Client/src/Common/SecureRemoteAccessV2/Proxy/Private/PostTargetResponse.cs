/*
 * Holds the port read from the JSON "port" field of a response.
 */
using Newtonsoft.Json;

namespace Client.Common.SecureRemoteAccessV2.Proxy.Private
{
    internal class PostTargetResponse
    {
        [JsonProperty("port")]
        public int Port { get; set; }
    }
}
