/*
 * JSON entry for one user: its name under the key "user" and its publish and subscribe rules under
 * "permissions".
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model
{
	public class User
	{
		[JsonPropertyName("user")]
		public string Username { get; set; }
		[JsonPropertyName("permissions")]
		public Permissions Permissions { get; set; }

		public User(string username, Permissions permissions)
		{
			Username = username;
			Permissions = permissions;
		}
	}
}
