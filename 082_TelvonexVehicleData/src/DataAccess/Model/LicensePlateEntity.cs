/*
 * Maps one license plate entry with its description and list type, optionally tied to a group or a
 * device through nullable keys. ToLicensePlateItemModel keeps only the plate and description, so
 * the owners read ListType before converting.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Telvonex.Vehicle.Data.LicensePlate.Model;

namespace Telvonex.Vehicle.Data.DataAccess.Model;

[Table("LicensePlateEntity")]
public class LicensePlateEntity(string licensePlate, string description, LicensePlateListType listType) : EntityBase
{
    [Required] public string LicensePlate { get; set; } = licensePlate;

    [Required] public string Description { get; set; } = description;

    [Required] public LicensePlateListType ListType { get; set; } = listType;

    //FKs for DB relationships
    public long? GroupId { get; set; }

    public long? DeviceId { get; set; }

    /// <summary>
    /// JsonIgnore keeps serialization from walking back to the owning group or device.
    /// </summary>
    [JsonIgnore] public virtual GroupEntity? Group { get; set; }

    [JsonIgnore] public virtual DeviceEntity? Device { get; set; }

    public LicensePlateItemModel ToLicensePlateItemModel() => new()
    {
        LicensePlate = LicensePlate,
        Description = Description
    };
}
