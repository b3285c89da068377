/*
 * Describes a trusted identity, with its rule id, Sid, name and admin flag held as
 * change-notifying properties in the Notifier base so bound views see each change.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Server.UserPermission.Data;

public class TrustedIdentity : Notifier
{
    public int AuthorizationRuleId
    {
        get => Get<int>(nameof(AuthorizationRuleId));
        set => Set(value, nameof(AuthorizationRuleId));
    }

    public string Sid
    {
        get => Get<string>(nameof(Sid));
        set => Set(value, nameof(Sid));
    }

    public string Name
    {
        get => Get<string>(nameof(Name));
        set => Set(value, nameof(Name));
    }

    public bool IsAdmin
    {
        get => Get<bool>(nameof(IsAdmin));
        set => Set(value, nameof(IsAdmin));
    }
}
