/*
 * Pairs a username with its permissions; the name is written under the JSON key "user" and the
 * permissions under "permissions".
 */
namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;

public class User
{
    public User(string username, Permissions permissions)
    {
        Username = username;
        Permissions = permissions;
    }

    [System.Text.Json.Serialization.JsonPropertyName("user")]
    public string Username { get; set; }
    [System.Text.Json.Serialization.JsonPropertyName("permissions")]
    public Permissions Permissions { get; set; }
}
