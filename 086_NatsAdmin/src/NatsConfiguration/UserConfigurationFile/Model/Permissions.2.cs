/*
 * JSON "permissions" object of a user, pairing its "publish" and "subscribe" rule sets, both set
 * through the constructor.
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model
{
	public class Permissions
	{
		[JsonPropertyName("publish")]
		public Publish Publish { get; set; }
		[JsonPropertyName("subscribe")]
		public Subscribe Subscribe { get; set; }

		public Permissions(Publish publish, Subscribe subscribe)
		{
			Publish = publish;
			Subscribe = subscribe;
		}
	}
}
