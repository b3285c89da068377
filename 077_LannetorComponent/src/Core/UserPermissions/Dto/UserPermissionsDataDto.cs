using System.Text.Json.Serialization;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.UserPermissions.Dto;

/// <summary>
/// Represents the user permissions data.
/// </summary>
public class UserPermissionsDataDto
{
    /// <summary>
    /// Gets or sets the permission ID.
    /// </summary>
    public required string PermissionId { get; set; }

    /// <summary>
    /// Gets or sets the names of the permission.
    /// </summary>
    public required LanguageContainer Names { get; set; }

    /// <summary>
    /// Gets or sets the linked web page keys.
    /// </summary>
    public required List<string> LinkedWebPageKeys { get; set; }

    /// <summary>
    /// Gets or sets the default value of the user permissions.
    /// </summary>
    public required bool DefaultValue { get; set; }

    /// <summary>
    /// Gets or sets the type of the user permissions data.
    /// </summary>
    public string Type { get; set; } = "Bool";
}
