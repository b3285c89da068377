namespace Lannetor.Component.Shared;

/// <summary>
/// ACS ids for permissions
/// </summary>
public static class AcsUserPermissions
{
    /// <summary>
    /// Permission id for administrator
    /// </summary>
    public const string Administrator = "ManageSystem";
    /// <summary>
    /// Permission id for operator
    /// </summary>
    public const string Operator = "EditViews";
    /// <summary>
    /// Permission id for viewer
    /// </summary>
    public const string Viewer = "BasePermission";
}
