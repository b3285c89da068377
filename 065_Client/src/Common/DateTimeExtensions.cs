namespace Client.Common
{
    using System;

    /// <summary>
    /// Extensions for <see cref="DateTime"/>
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Check if data time is UTC or local
        /// </summary>
        /// <param name="dateTime">the date time to check on</param>
        /// <returns>true if date time has been set to utc or local</returns>
        public static bool IsKindSpecified(this DateTime dateTime)
        {
            // True for both Utc and Local; only Unspecified gives false.
            return dateTime.Kind != DateTimeKind.Unspecified;
        }

        /// <summary>
        /// Check if data time is UTC.
        /// </summary>
        /// <param name="dateTime">The date time to check on.</param>
        /// <returns>True if date time has been set to utc</returns>
        public static bool IsUtc(this DateTime dateTime)
        {
            return dateTime.Kind == DateTimeKind.Utc;
        }
    }
}
