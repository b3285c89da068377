namespace Client.Configuration.Server.UserPermission.Data;

/// <summary>
/// Whether an identity is a user or group; Unknown is the default.
/// </summary>
public enum IdentityType
{
    Unknown,
    User,
    Group,
}
