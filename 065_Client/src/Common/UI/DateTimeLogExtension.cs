using System;
using CA.Core.Extensions.System;

namespace Client.Common.UI
{
    /// <summary>
    /// Times as the client writes them into its log: round trip with kind, "null" for no time.
    /// </summary>
    public static class DateTimeLogExtension
    {
        public static string LogFormat(this DateTime time) => time.ToDetailedString();

        public static string LogFormat(this DateTime? time) => time?.ToDetailedString() ?? "null";
    }
}
