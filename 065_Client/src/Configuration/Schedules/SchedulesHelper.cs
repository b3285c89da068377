/*
 * Static helpers for creating schedules. They pick a localized default name from the time-slot and
 * schedule type, build the week and day entries for the new-schedule menu around commands the
 * caller supplies, and fill out a main week schedule so it has one slot for every day of the week.
 */
using System.Windows.Input;
using Client.Common.Telemetering;
using Client.Configuration.Schedules.Models;
using Client.Configuration.Schedules.UI;
using Client.Properties;

namespace Client.Configuration.Schedules;

public static class SchedulesHelper
{
    public static string GetDefaultScheduleName(TimeSlotType timeSlotType, ScheduleType scheduleType)
    {
        switch (timeSlotType)
        {
            // Guards are checked top to bottom. A Main day schedule gets the plain day name, and
            // any other day schedule gets the override name. A Main week schedule gets the week
            // name, and every other combination returns an empty string.
            case TimeSlotType.Day when scheduleType == ScheduleType.Main:
                return Resources.NewDaySchedule;
            case TimeSlotType.Day:
                return Resources.NewDayScheduleOverride;
            case TimeSlotType.Week when scheduleType == ScheduleType.Main:
                return Resources.NewWeekSchedule;
            default:
                return string.Empty;
        }
    }

    public static IList<NewScheduleMenuItem> GetTimeSlotTypeItems(ICommand addWeekScheduleCommand,
        ICommand addDayScheduleCommand) => new List<NewScheduleMenuItem>
        {
            new(Resources.Week, automationId: "time_slot_type_week",
                telemetryName: UserInteractionTelemetryResources.Week, addWeekScheduleCommand),
            new(Resources.Day, automationId: "time_slot_type_day",
                telemetryName: UserInteractionTelemetryResources.Day, addDayScheduleCommand)
        };

    public static void AddMissingWeekTimeSlots(ScheduleModel scheduleModel)
    {
        // Only main week schedules are filled out; day schedules and non-main schedules are left
        // unchanged.
        if (scheduleModel.ScheduleType != ScheduleType.Main ||
            scheduleModel.TimeSlotType != TimeSlotType.Week)
        {
            return;
        }

        // Only WeekTimeSlotModel entries count as existing days. Duplicate days collapse in the
        // set, and existing slots are never removed or reordered.
        var existingDays = scheduleModel.TimeSlots.OfType<WeekTimeSlotModel>().Select(w => w.DayOfWeek).ToHashSet();

        // Enum.GetValues yields Sunday through Saturday, so missing days are appended in that
        // order. For example, slots for Monday and Friday gain Sunday, Tuesday, Wednesday,
        // Thursday and Saturday.
        foreach (var day in Enum.GetValues<DayOfWeek>())
        {
            if (!existingDays.Contains(day))
            {
                scheduleModel.TimeSlots.Add(new WeekTimeSlotModel { DayOfWeek = day });
            }
        }
    }
}
