using Telvonex.Vehicle.Data.DataAccess.Model;

namespace Telvonex.Vehicle.Data.LicensePlate.Model;

/// <summary>
/// One plate on a list as the camera app's CSV holds it: plate, created, description.
/// </summary>
public record LicensePlateItemModel
{
    public LicensePlateItemModel()
    {
    }

    public LicensePlateItemModel(string licensePlate, string? created, string? description)
    {
        LicensePlate = licensePlate;
        Created = created;
        Description = description;
    }

    public string LicensePlate { get; set; } = string.Empty;

    public string? Created { get; set; }

    public string? Description { get; set; }

    public LicensePlateEntity ToLicensePlateItemEntity(LicensePlateListType listType) => new(LicensePlate, Description ?? string.Empty, listType);
}
