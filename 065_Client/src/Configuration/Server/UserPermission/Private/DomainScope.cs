namespace Client.Configuration.Server.UserPermission.Private;

/// <summary>
/// Tells how the identity string of a user or group was scoped.
/// </summary>
public enum DomainScope
{
    /// <summary>
    /// The format of the IdentityString isn't defined, and the user might not actually be a valid user or group
    /// </summary>
    Unknown,

    /// <summary>
    /// The domain might be local or it might not be - the format is not the standard domain format.
    /// </summary>
    LocalServer,
    /// <summary>
    /// Standard domain format.
    /// </summary>
    Domain,
    /// <summary>
    /// The identity comes from Microsoft Entra ID.
    /// </summary>
    Entra
}
