/*
 * JSON "accounts" object holding one account under the key AccountForComponents, supplied through
 * the constructor.
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model
{
	public class Accounts
	{
		[JsonPropertyName("AccountForComponents")]
		public Account AccountForComponents { get; set; }

		public Accounts(Account accountForComponents)
		{
			AccountForComponents = accountForComponents;
		}
	}
}
