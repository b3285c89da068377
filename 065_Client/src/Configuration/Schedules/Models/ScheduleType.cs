/*
 * Enumerates schedule kinds, and whether a time slot spans a day or a week.
 */
namespace Client.Configuration.Schedules.Models;

public enum ScheduleType
{
    Unknown,
    Always,
    Never,
    ServerInternal,
    Main,
    Override
}

public enum TimeSlotType
{
    Day,
    Week
}
