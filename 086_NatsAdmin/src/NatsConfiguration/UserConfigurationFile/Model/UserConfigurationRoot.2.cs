/*
 * Root of the user configuration JSON: the "accounts" object plus "system_account", which defaults
 * to AccountForComponents, the key of the account held in Accounts.
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model
{
	public class UserConfigurationRoot
	{
		[JsonPropertyName("accounts")]
		public Accounts Accounts { get; set; }
        [JsonPropertyName("system_account")]
        public string SystemAccount { get; set; } = "AccountForComponents";
        public UserConfigurationRoot(Accounts accounts)
		{
			Accounts = accounts;
		}
	}
}
