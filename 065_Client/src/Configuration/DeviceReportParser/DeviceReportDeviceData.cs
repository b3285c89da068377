/*
 * Holds one device row from a parsed device report as raw strings. The parser creates one instance
 * per data row and calls AssignValue once per column whose header it could map to an English name.
 * Columns it never passes, and headers the switch doesn't know, leave the matching property null.
 */
namespace Client.Configuration.DeviceReportParser
{
    public class DeviceReportDeviceData
    {
        public DeviceReportDeviceData()
        {
            // Every property starts null, which is what callers see for a column absent from the
            // report.
            HostName = null;
            Server = null;
            Https = null;
            Ieee802dot1X = null;
            Dhcp = null;
            Tags = null;
            MacAddress = null;
            Model = null;
            Status = null;
            Address = null;
            UpnpFriendlyName = null;
            Firmware = null;
            WarrantyExpiration = null;
            WarrantyStart = null;
        }

        /// <summary>
        /// Private setters, so after construction only AssignValue changes these values.
        /// </summary>
        public string HostName { get; private set; }
        public string Server { get; private set; }
        public string Https { get; private set; }
        public string Ieee802dot1X { get; private set; }
        public string Dhcp { get; private set; }
        public string Tags { get; private set; }
        public string MacAddress { get; private set; }
        public string Model { get; private set; }
        public string Status { get; private set; }
        public string Address { get; private set; }
        public string UpnpFriendlyName { get; private set; }
        public string Firmware { get; private set; }
        public string WarrantyExpiration { get; private set; }
        public string WarrantyStart { get; private set; }

        /// <summary>
        /// Tries to set a value based on the column header name in English as it is specified in the device report csv file.
        /// </summary>
        /// <param name="englishDeviceReportColumnHeader">The column header name in English, as in the header of the csv file.</param>
        /// <param name="value">The value to assign to the property.</param>
        /// <returns>True if the column was recognized. False otherwise.</returns>
        public bool AssignValue(string englishDeviceReportColumnHeader, string value)
        {
            // Matching is exact and case-sensitive: "Host Name" sets HostName but "host name"
            // returns false. A null value is stored as is, and a repeated header overwrites the
            // earlier value.
            switch (englishDeviceReportColumnHeader)
            {
                // Keys are the English names from the first column of the translation table, which
                // the parser passes after translating each header.
                case "Host Name":
                    HostName = value;
                    return true;
                case "Server":
                    Server = value;
                    return true;
                case "HTTPS":
                    Https = value;
                    return true;
                case "IEEE 802.1X":
                    Ieee802dot1X = value;
                    return true;
                case "DHCP":
                    Dhcp = value;
                    return true;
                case "Tags":
                    Tags = value;
                    return true;
                case "MAC Address":
                    MacAddress = value;
                    return true;
                case "Model":
                    Model = value;
                    return true;
                case "Status":
                    Status = value;
                    return true;
                case "Address":
                    Address = value;
                    return true;
                case "UPnP Friendly Name":
                    UpnpFriendlyName = value;
                    return true;
                case "Firmware":
                    Firmware = value;
                    return true;
                // These two keys have a lower-case second word, and the header must match that
                // spelling exactly.
                case "Warranty expiration":
                    WarrantyExpiration = value;
                    return true;
                case "Warranty start":
                    WarrantyStart = value;
                    return true;
                // Unknown header: nothing changes, and the parser ignores the false result.
                default:
                    return false;
            }
        }
    }
}
