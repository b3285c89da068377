/*
 * Wraps one account, written under the key AccountForComponents because no JSON name is given.
 */
namespace NatsAdmin.NatsConfiguration.UserConfigurationFile.Model;

public class Accounts
{
    public Accounts(Account accountForComponents)
    {
        AccountForComponents = accountForComponents;
    }

    public Account AccountForComponents { get; set; }
}
