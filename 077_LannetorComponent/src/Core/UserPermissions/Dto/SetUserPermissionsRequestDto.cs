using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.UserPermissions.Dto;

/// <summary>
/// Represents a request object for setting user permissions.
/// </summary>
public class SetUserPermissionsRequestDto
{
    /// <summary>
    /// Gets or sets the operator permissions.
    /// </summary>
    public required List<UserPermissionsDataDto> OperatorPermissions { get; set; }

    /// <summary>
    /// Gets or sets the viewer permissions.
    /// </summary>
    public required List<UserPermissionsDataDto> ViewerPermissions { get; set; }

    /// <summary>
    /// Gets or sets the plugin ID.
    /// </summary>
    public string PluginId { get; set; } = "telvonex_lannetor";

    /// <summary>
    /// Gets or sets the group names for the user permissions.
    /// </summary>
    public LanguageContainer GroupNames { get; set; } = new("TELVONEX Audio Manager Pro");
}
