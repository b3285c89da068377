/*
 * An immutable record holding one device's id and name together with its allow, custom and block
 * lists of license plates. Each list has its own name and is stored as an immutable set. Required
 * attributes and Validate perform the checks.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Immutable;

namespace Telvonex.Vehicle.Data.LicensePlate.Model;

public record DeviceLicensePlates : IValidatableObject
{
    [Required]
    public required string DeviceId { get; init; }
    
    [Required]
    public required string DeviceName { get; init; }
    
    [Required]
    public required string AllowListName { get; init; }
    
    [Required]
    public required string CustomListName { get; init; }
    
    [Required]
    public required string BlockListName { get; init; }
    
    /// <summary>
    /// Each list is a hash set, so items that LicensePlateItemModel's equality treats as the same
    /// appear only once.
    /// </summary>
    [Required]
    public required ImmutableHashSet<LicensePlateItemModel> AllowList { get; init; }
    
    [Required]
    public required ImmutableHashSet<LicensePlateItemModel> CustomList { get; init; }
    
    [Required]
    public required ImmutableHashSet<LicensePlateItemModel> BlockList { get; init; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // DeviceId is the only member Validate checks. Empty names or empty lists produce no
        // result here.
        if (DeviceId is null)
        {
            yield return new ValidationResult("DeviceId must not be null.", ["DeviceId"]);
        }
    }
}
