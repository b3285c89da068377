/*
 * Pairs a user's publish and subscribe rules as "publish" and "subscribe" objects; a null rule is
 * left out when written.
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;

public class Permissions
{
    public Permissions(Publish publish, Subscribe subscribe)
    {
        Publish = publish;
        Subscribe = subscribe;
    }

    [JsonPropertyName("publish")]
    public Publish Publish { get; set; }
    [JsonPropertyName("subscribe")]
    public Subscribe Subscribe { get; set; }
}
