using System;
using System.Globalization;

namespace CA.Core.Text.FormattingTools
{
    /// <summary>
    /// Wrapper class for <b>System.String.Format()</b>
    /// </summary>
    public static class StringFormat
    {
        /// <summary>
        /// Wraps calls to <b>String.Format()</b> specifying the current culture as
        /// the format provider.
        /// </summary>
        /// <param name="format">
        /// Format pattern defining the output.
        /// </param>
        /// <param name="args">
        /// Variables to be used in the format pattern.
        /// </param>
        /// <returns>
        /// Formatted string.
        /// </returns>
        public static string CurrentCulture(
            string format,
            params Object[] args)
        {
            // Culture-sensitive formatting suits user-facing text; numbers and dates follow the
            // user's locale.
            return String.Format(
                CultureInfo.CurrentCulture,
                format,
                args);
        }

        /// <summary>
        /// Wraps calls to <b>String.Format()</b> specifying the invariant culture
        /// as the format provider.
        /// </summary>
        /// <param name="format">
        /// Format pattern defining the output.
        /// </param>
        /// <param name="args">
        /// Variables to be used in the format pattern.
        /// </param>
        /// <returns>
        /// Formatted string.
        /// </returns>
        public static string InvariantCulture(
            string format,
            params Object[] args)
        {
            // Invariant formatting keeps output stable across locales for values that are stored
            // or parsed back.
            return String.Format(
                CultureInfo.InvariantCulture,
                format,
                args);
        }
    }
}
