/*
 * Lists the acap applications that can be queried; LicensePlate is the only value.
 */
namespace Telvonex.Vehicle.Data.Device.Model;

public enum AcapApplication
{
    LicensePlate,
}
