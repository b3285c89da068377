/*
 * Passes a schedule id string straight to the IdDto base.
 */
using ExternalApi.AcsApi.DeviceHandling.Devices.Dtos;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos.Old
{
    public class ScheduleIdDto : IdDto
    {
        public ScheduleIdDto(string id) : base(id) { }
    }
}
