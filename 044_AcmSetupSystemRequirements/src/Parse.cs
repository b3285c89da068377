/*
 * Converts a string to UInt32 and returns 0 on any parse failure, so failed input looks the same
 * as "0".
 */
using System;

namespace AcmSetupSystemRequirements
{
    static class Parse
    {
        internal static UInt32 ToUInt(string value)
        {
            UInt32 convertedValue;

            if (!UInt32.TryParse(value, out convertedValue))
                return 0;

            return convertedValue;
        }
    }
}
