/*
 * A positional record holding how many plates each of the three lists contains.
 */
namespace Telvonex.Vehicle.Data.LicensePlate.Model;

public record DevicesNumberOfLicensePlates(
    int NumberOfLicensePlatesInAllowList,
    int NumberOfLicensePlatesInBlockList,
    int NumberOfLicensePlatesInCustomList
);
