using System;

namespace AcmSetupSystemRequirements
{
    /// <summary>
    /// Containing help methods for faster access to -Try- methods for parsing strings
    /// instead of each call including a variable.
    /// </summary>
    internal static class Parse
    {
        /// <summary>
        /// Parses the string to a uint, returns an uint.
        /// If parsing fails 0 is returned.
        /// </summary>
        /// <param name="value">
        /// <paramref name="value"/> value to convert to an uint.
        /// </param>
        /// <returns>uint or 0 on fail.</returns>
        internal static uint ToUInt(string value)
        {
            uint uintValue;
            // TryParse fails on null, empty, negative or out-of-range text, so "abc", "-5" and
            // "4294967296" all give 0, indistinguishable from a real "0".
            if (!UInt32.TryParse(value, out uintValue))
            {
                return 0;
            }

            return uintValue;
        }
    }
}
