/*
 * Converts a SystemDateTime to a DateTime of kind Utc, using only its UTCDateTime part and keeping
 * whole seconds.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Onvif.Api;
using DateTime = System.DateTime;
namespace Telvonex.Onvif.Extensions
{
    public static class SystemDateTimeExtension
    {
        public static DateTime ToUtcDateTime(this SystemDateTime systemDateTime)
        {
            Asserter.Requires(systemDateTime != null);

            var date = systemDateTime.UTCDateTime?.Date;
            var time = systemDateTime.UTCDateTime?.Time;
            if (date == null || time == null)
            {
                throw new OnvifException("Missing UTCDateTime from SystemDateAndTime.");
            }

            // Components the DateTime constructor rejects, such as month 13 or hour 24, surface as
            // an OnvifException whose message lists all six raw values.
            try
            {
                return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second, DateTimeKind.Utc);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new OnvifException(ex, $"Invalid data in SystemDateTime: {date.Year}-{date.Month}-{date.Day} {time.Hour}:{time.Minute}:{time.Second}");
            }
        }
    }
}
