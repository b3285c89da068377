namespace WindowsClientApi.Services.Schedules.Dtos
{
    /// <summary>
    /// Whether a schedule's time slots repeat on weekdays or cover date ranges.
    /// </summary>
    public enum TimeSlotTypeDto
    {
        Week,
        Day,

        // Values the newer client pages use.
        Periodic,
        // The time slot type of a recording schedule the add-device wizard imports (Site Designer project).
        Recording
    }
}
