namespace Telvonex.Vehicle.Data.Service.SpeedMonitoring;

public interface ISpeedMonitorEventService : IEventService
{
}
