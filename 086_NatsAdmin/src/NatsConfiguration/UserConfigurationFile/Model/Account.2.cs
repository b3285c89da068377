/*
 * JSON shape of one account: its "users" array, each entry a user with its permissions.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model
{
	public class Account
	{
		[JsonPropertyName("users")]
		public IList<User> Users { get; set; }

		public Account(IList<User> users)
		{
			Users = users;
		}
	}
}
