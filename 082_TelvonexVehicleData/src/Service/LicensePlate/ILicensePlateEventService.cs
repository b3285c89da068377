namespace Telvonex.Vehicle.Data.Service.LicensePlate;

public interface ILicensePlateEventService : IEventService
{
}
