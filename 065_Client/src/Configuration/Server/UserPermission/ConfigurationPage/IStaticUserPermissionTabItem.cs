namespace Client.Configuration.Server.UserPermission.ConfigurationPage;

/// <summary>
/// A permission tab that is always there (cameras, views, decoders...), as opposed to the tabs of component web pages
/// and component permissions.
/// </summary>
internal interface IStaticUserPermissionTabItem : IUserPermissionTabItem
{
}
