/*
 * Normalizes address strings so that differently typed forms compare equal, by trimming outer
 * whitespace and upper-casing with the invariant culture.
 */
using System;
using System.Globalization;

namespace Client.Management.SessionInitiationProtocol.CsvHandling
{
    public static class AddressUnify
    {
        public static string UnifyAddress(string address)
        {
            // The invariant culture makes the casing the same on every machine; for example, "
            // cam1.local " becomes "CAM1.LOCAL".
            return address.Trim().ToUpper(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts MAC-address into a standardized format, e.g. removes all "-" and ":"
        /// </summary>
        public static string UnifyMacAddress(string macAddress)
        {
            // Separators are removed wherever they occur, while Trim strips only outer whitespace;
            // for example, " 0a-1b:2c-3d:4e:5f " becomes "0A1B2C3D4E5F".
            return macAddress
                .Replace("-", "")
                .Replace(":", "")
                .Trim()
                .ToUpper(CultureInfo.InvariantCulture);
        }
    }
}
