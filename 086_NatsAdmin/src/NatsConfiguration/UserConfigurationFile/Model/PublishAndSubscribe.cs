/*
 * Publish and Subscribe share one JSON shape of "allow" and "deny" string lists; unlike the other
 * model classes here, they have no constructor and are filled through their properties.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model
{
	public class Publish
	{
		[JsonPropertyName("deny")]
		public IList<string> Deny { get; set; }
		[JsonPropertyName("allow")]
		public IList<string> Allow { get; set; }
	}
	public class Subscribe
	{
		[JsonPropertyName("deny")]
		public IList<string> Deny { get; set; }
		[JsonPropertyName("allow")]
		public IList<string> Allow { get; set; }
	}
}
