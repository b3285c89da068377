/*
 * Organization record read from GraphQL. It exposes its name and creation time, but not its arn,
 * as filterable values.
 */
using Telvonex.UI.Mvvm;
using Newtonsoft.Json;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    public class Organization : IFilterable
    {
        [JsonProperty("arn")]
        public string Arn { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        public object[] GetFilterableObjects()
        {
            return new object[] {Name, CreatedAt, };
        }
    }
}
