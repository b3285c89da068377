using Newtonsoft.Json;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    /// <summary>
    /// A camera station entry. Only its name is read from the response.
    /// </summary>
    public class Server
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
