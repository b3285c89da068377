/*
 * Holds one choice for the minimum time between emails and formats it as text for the delay list.
 */
using System.Globalization;
using System.Text;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Email
{
    internal class EmailDelayTime
    {
        public EmailDelayTime(TimeSpan delay)
        {
            TimeSpan = delay;
        }

        public TimeSpan TimeSpan { get; private set; }

        public override string ToString()
        {
            // Only the hour and minute parts are shown. For example, 60 minutes has Hours 1 and
            // Minutes 0 and gives the one-hour text, while 30 minutes gives the minutes text with
            // "30 ". Days and seconds are ignored, and a zero delay gives an empty string.
            var sb = new StringBuilder();

            if (TimeSpan.Hours == 1)
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.OneHour, "1 ");
            else if (TimeSpan.Hours > 1)
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfHours, TimeSpan.Hours + " ");

            if (TimeSpan.Minutes == 1)
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.OneMinute, "1 ");
            else if (TimeSpan.Minutes > 1)
                sb.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfMinutes, TimeSpan.Minutes + " ");

            return sb.ToString();
        }
    }
}
