/*
 * An immutable record pairing a list of devices with a single set of named allow, custom and block
 * license plate lists. Validate requires at least one device.
 */
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using Telvonex.Vehicle.Data.Device.Model;

namespace Telvonex.Vehicle.Data.LicensePlate.Model;

public record DevicesLicensePlates : IValidatableObject
{
    [Required]
    public required ImmutableList<DeviceModel> Devices { get; init; }
    
    [Required]
    public required string AllowListName { get; init; }
    
    [Required]
    public required string CustomListName { get; init; }
    
    [Required]
    public required string BlockListName { get; init; }
    
    [Required]
    public required ImmutableHashSet<LicensePlateItemModel> AllowList { get; init; }
    
    [Required]
    public required ImmutableHashSet<LicensePlateItemModel> CustomList { get; init; }
    
    [Required]
    public required ImmutableHashSet<LicensePlateItemModel> BlockList { get; init; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // An empty Devices list yields one error. Any() is called on Devices directly, so if
        // Devices is null it throws instead of yielding a result.
        if (!Devices.Any())
        {
            yield return new ValidationResult("Devices must contain at least one device.", ["Devices"]);
        }
    }
}
