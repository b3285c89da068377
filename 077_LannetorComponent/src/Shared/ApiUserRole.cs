namespace Lannetor.Component.Shared;

/// <summary>
/// ids of the roles of the users
/// </summary>
public static class ApiUserRole
{
    /// <summary>
    /// Role id for admin users
    /// </summary>
    public const string Admin = "Admin";

    /// <summary>
    /// Role id for operator users
    /// </summary>
    public const string Operator = "Operator";

    /// <summary>
    /// Role id for viewer users
    /// </summary>
    public const string Viewer = "Viewer";
}
