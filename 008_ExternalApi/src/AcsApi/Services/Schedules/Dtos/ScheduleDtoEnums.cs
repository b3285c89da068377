using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ExternalApi.AcsApi.Services.Schedules.Dtos
{
    /// <summary>
    /// The type of schedule.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter), typeof(DefaultNamingStrategy), new object[] { }, false)]
    public enum ScheduleTypeDto
    {
        /// <summary>Keep the schedule enabled.</summary>
        Always,
        /// <summary>Keep the schedule disabled.</summary>
        Never,
        /// <summary>Toggle availability of a main schedule.</summary>
        Main,
        /// <summary>Toggle availability of an override schedule.</summary>
        Override
    }

    /// <summary>
    /// The type of each time slot.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter), typeof(DefaultNamingStrategy), new object[] { }, false)]
    public enum TimeSlotTypeDto
    {
        /// <summary>Time slot represent time of day.</summary>
        Day,
        /// <summary>Time slot represent time of week.</summary>
        Week
    }
}
