/*
 * Extension method that turns each named ScheduleTypeDto into a label that matches the member's
 * name.
 */
using System;

namespace WindowsClientApi.Services.RuleHandling
{
    public static class ScheduleTypeDescription
    {
        public static string GetDescription(this ScheduleTypeDto scheduleType)
        {
            switch (scheduleType)
            {
                case ScheduleTypeDto.Unknown:
                    return "Unknown";

                case ScheduleTypeDto.Never:
                    return "Never";

                case ScheduleTypeDto.Always:
                    return "Always";

                case ScheduleTypeDto.Custom:
                    return "Custom";

                case ScheduleTypeDto.ServerInternal:
                    return "ServerInternal";

                default:
                    // Any value not listed above throws ArgumentException. For example, a member
                    // added to the enum later but not to this switch lands here.
                    throw new ArgumentException("Unknown schedule type: " + scheduleType, "scheduleType");
            }
        }
    }
}
