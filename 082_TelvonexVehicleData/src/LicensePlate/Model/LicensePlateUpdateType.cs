/*
 * Internal enum naming three kinds of license plate update, visible only within this assembly.
 */
namespace Telvonex.Vehicle.Data.LicensePlate.Model;

internal enum LicensePlateUpdateType
{
    New,
    Upload,
    Save
}
