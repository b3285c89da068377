/*
 * Holds the users of one account, serialized as an object with a "users" array.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;

public class Account
{
    public Account(IList<User> users)
    {
        Users = users;
    }

    [JsonPropertyName("users")]
    public IList<User> Users { get; set; }
}
