using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace Lannetor.Component.Core.Data.UserPermissions.Entities;

/// <summary>
/// Provides a method for defining user permissions
/// </summary>
[Index(nameof(NiceName), IsUnique = true)]
public class LegacyUserPermission
{
    /// <summary>
    /// Unique ID for the permission
    /// </summary>
    [Key]
    public string PermissionId { get; set; } = Guid.NewGuid().ToString();
    
    /// <summary>
    /// Human-readable name for the permission
    /// </summary>
    public required string NiceName { get; set; }
    
    /// <summary>
    /// Web page key that is linked to this permission
    /// </summary>
    /// <remarks>
    /// This is not a strict, enforced permission
    /// </remarks>
    public string? LinkedWebPageKey { get; set; }
    
    /// <summary>
    /// Indicates if operators (Level 2 Users) have this permission by default
    /// </summary>
    /// <remarks>
    /// Set to NULL to enforce default
    /// </remarks>
    public bool? DefaultOperatorPermission { get; set; }
    
    /// <summary>
    /// Indicates if viewers (Level 1 users) have this permission by default
    /// </summary>
    /// <remarks>
    /// Set to NULL to enforce default
    /// </remarks>
    public bool? DefaultViewerPermission { get; set; }
    
    /// <summary>
    /// Casts to a new user permission instance
    /// </summary>
    /// <param name="legacyUserPermission">Instance</param>
    /// <returns>Instance</returns>
    public static implicit operator UserPermission(LegacyUserPermission legacyUserPermission) =>
        new()
        {
            PermissionId = legacyUserPermission.PermissionId,
            NiceName = legacyUserPermission.NiceName,
            LinkedWebPageKey = legacyUserPermission.LinkedWebPageKey,
            DefaultOperatorPermission = legacyUserPermission.DefaultOperatorPermission,
            DefaultViewerPermission = legacyUserPermission.DefaultViewerPermission
        };
}
