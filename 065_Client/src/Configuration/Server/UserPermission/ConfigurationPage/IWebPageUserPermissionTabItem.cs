namespace Client.Configuration.Server.UserPermission.ConfigurationPage;

using System;

/// <summary>
/// A permission tab that is also keyed by a component id and a web page key.
/// </summary>
internal interface IWebPageUserPermissionTabItem : IUserPermissionTabItem
{
    string ComponentId { get; }
    Guid WebPageKey { get; }
}
