/*
 * Extension method that turns each named RecurrenceTypeDto into a fixed English label.
 */
using System;

namespace WindowsClientApi.Services.RuleHandling.Schedule
{
    public static class RecurrenceTypeDescription
    {
        public static string GetDescription(this RecurrenceTypeDto recurrenceType)
        {
            switch (recurrenceType)
            {
                case RecurrenceTypeDto.Undefined:
                    return "Undefined";

                case RecurrenceTypeDto.Daily:
                    return "Daily";

                case RecurrenceTypeDto.Weekly:
                    return "Weekly";

                default:
                    // Any value not listed above throws. An enum value with no name prints as its
                    // number in the message.
                    throw new ArgumentException("Unknown recurrence type: " + recurrenceType, "recurrenceType");
            }
        }
    }
}
