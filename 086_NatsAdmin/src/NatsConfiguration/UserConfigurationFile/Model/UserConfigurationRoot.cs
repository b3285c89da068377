/*
 * Top-level object of the user configuration, holding the accounts and the system account name.
 */
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;

public class UserConfigurationRoot
{
    public UserConfigurationRoot(Accounts accounts)
    {
        Accounts = accounts;
    }

    [JsonPropertyName("accounts")]
    public Accounts Accounts { get; set; }
    /// <summary>
    /// The constructor leaves this null, so the serialization context omits it unless it is
    /// assigned.
    /// </summary>
    [JsonPropertyName("system_account")]
    public string SystemAccount { get; set; }
}
