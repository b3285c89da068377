/*
 * Carries device and schedule id lists; both start empty rather than null, though the public
 * setters let callers replace them, including with null.
 */
using System.Collections.Generic;
using ExternalApi.AcsApi.DeviceHandling.Devices.Dtos;
using ExternalApi.AcsApi.Services.Schedules.Dtos;

namespace ExternalApi.AcsApi.Common.Events.Dtos
{
    public class ChangeEventsDto
    {
        public ChangeEventsDto()
        {
            DeviceIds = new List<DeviceIdDto>();
            ScheduleIds = new List<ScheduleIdDto>();
        }

        public IList<DeviceIdDto> DeviceIds { get; set; }

        public IList<ScheduleIdDto> ScheduleIds { get; set; }
    }
}
