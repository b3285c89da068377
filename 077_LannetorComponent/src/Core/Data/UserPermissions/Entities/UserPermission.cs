using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Lannetor.Component.Core.Data.UserPermissions.Entities;

/// <summary>
/// Provides a method for defining user permissions
/// </summary>
[Index(nameof(NiceName), IsUnique = true)]
[Table("user_permission")]
public class UserPermission
{
    /// <summary>
    /// Unique ID for the permission
    /// </summary>
    [Key]
    [Column("permission_id")]
    public string PermissionId { get; set; } = Guid.NewGuid().ToString();
    
    /// <summary>
    /// Human-readable name for the permission
    /// </summary>
    [Column("nice_name")]
    public required string NiceName { get; set; }
    
    /// <summary>
    /// Web page key that is linked to this permission
    /// </summary>
    /// <remarks>
    /// This is not a strict, enforced permission
    /// </remarks>
    [Column("linked_web_page_key")]
    public string? LinkedWebPageKey { get; set; }
    
    /// <summary>
    /// Indicates if operators (Level 2 Users) have this permission by default
    /// </summary>
    /// <remarks>
    /// Set to NULL to enforce default
    /// </remarks>
    [Column("default_operator_permission")]
    public bool? DefaultOperatorPermission { get; set; }
    
    /// <summary>
    /// Indicates if viewers (Level 1 users) have this permission by default
    /// </summary>
    /// <remarks>
    /// Set to NULL to enforce default
    /// </remarks>
    [Column("default_viewer_permission")]
    public bool? DefaultViewerPermission { get; set; }
}
