/*
 * An immutable record wrapping a device identifier. Besides the Required attribute, Validate
 * reports a null or empty Id.
 */
using System.ComponentModel.DataAnnotations;

namespace Telvonex.Vehicle.Data.LicensePlate.Model;

public record DeviceId : IValidatableObject
{
    [Required]
    public required string Id { get; init; }

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        // This only checks for null and the empty string, so an Id made only of whitespace does
        // not fail here.
        if (Id is null or "")
        {
            yield return new ValidationResult("Device id must not be null or empty.", ["Id"]);
        }
    }
}
