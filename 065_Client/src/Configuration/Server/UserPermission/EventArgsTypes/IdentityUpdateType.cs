namespace Client.Configuration.Server.UserPermission.EventArgsTypes;

/// <summary>
/// The kind of change applied to an identity: remove, add or update.
/// </summary>
public enum IdentityUpdateType
{
    Remove, Add, Update,
}
