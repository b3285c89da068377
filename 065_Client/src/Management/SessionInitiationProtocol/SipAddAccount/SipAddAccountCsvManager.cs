/*
 * Builds a CSV template for adding SIP accounts to the selected devices, and reads a filled-in
 * file back into account parameters for each device. The template holds a header row, then one
 * prefilled row per selected device keyed by its MAC address. On import, the first parsed row is
 * treated as headers, and header names are matched case-insensitively after trimming. Each later
 * row is assigned to every selected device whose MAC, address or address:port it names. Each
 * assigned row becomes a SipAddAccountParameters, and parse failures are reported as CSV
 * exceptions naming the column or cell.
 */
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;
using Telvonex.Core.DependencyInjection;
using Client.Common.CsvParser;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.SessionInitiationProtocol.CsvHandling;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount
{
    [SingleInstance]
    public class SipAddAccountCsvManager : ISipAddAccountCsvManager
    {
        /// <summary>
        /// Source of the device selection; both the template and the import work only on
        /// SelectedDevices.
        /// </summary>
        private readonly IDeviceCache deviceCache;
        private readonly ICsvParser csvParser;

        /// <summary>
        /// Required column on import; its cell names the target device by MAC, address or
        /// address:port.
        /// </summary>
        private readonly string deviceIdentifierHeader = "deviceIdentifier";
        /// <summary>
        /// Maps each account parameter to its CSV column name. The template writes the headers in
        /// the order this dictionary enumerates them, and import looks each name up among the
        /// file's headers.
        /// </summary>
        private readonly Dictionary<Parameter, string> parameterHeader = new Dictionary<Parameter, string>
        {
            { Parameter.Enabled, "active" },
            { Parameter.IsDefault, "makeDefault" },
            { Parameter.AutoAnswerEnabled, "answerAutomatically" },
            { Parameter.Name, "name" },
            { Parameter.UserId, "userId" },
            { Parameter.Domain, "domain" },
            { Parameter.Password, "password" },
            { Parameter.AuthenticationId, "authenticationId" },
            { Parameter.CallerId, "callerId" },
            { Parameter.Registrar, "registrar" },
            { Parameter.TransportMode, "transportMode" }
        };

        public SipAddAccountCsvManager(IDeviceCache deviceCache, ICsvParser csvParser)
        {
            this.deviceCache = deviceCache;
            this.csvParser = csvParser;
        }

        public byte[] GenerateTemplateFileContent()
        {
            var fileRows = new List<List<string>>();

            var headerRow = new List<string> { deviceIdentifierHeader };
            headerRow.AddRange(parameterHeader.Select(x => x.Value).ToList());
            fileRows.Add(headerRow.ToList());

            foreach (var deviceMacAddress in deviceCache.Devices.SelectedDevices.Select(x => x.MacAddress))
            {
                // Cells are positional and must line up with the header row: MAC, active=true,
                // makeDefault=true, answerAutomatically=false, seven empty text columns from name
                // to registrar, then transportMode=udp, giving twelve cells for twelve headers.
                // Adding or reordering parameterHeader entries requires changing this array.
                var row = new[] { deviceMacAddress, "true", "true", "false", "", "", "", "", "", "", "", "udp" };
                fileRows.Add(row.ToList());
            }

            // Cells are joined with plain commas and rows with Environment.NewLine, then the text
            // is encoded as UTF-8.
            var fileContentRows = fileRows.Select(x => string.Join(",", x));
            var fileContent = string.Join(Environment.NewLine, fileContentRows);
            return Encoding.UTF8.GetBytes(fileContent);
        }

        public IDictionary<DeviceViewModel, IList<SipAddAccountParameters>> GenerateNewAccountData(byte[] fileContent)
        {
            var csvData = csvParser.Parse(fileContent);
            // A file with no rows cannot even supply the header row.
            if (csvData == null || csvData.RowCount == 0)
            {
                throw new CsvParseException();
            }

            // Row 0 holds the headers; data rows start at index 1.
            var columnHeaders = Enumerable.Range(0, csvData.ColumnCount).Select(i => csvData[0, i]).ToList();
            int deviceIdentifierColumnIndex = columnHeaders.IndexOf(x => deviceIdentifierHeader.ToLower(CultureInfo.InvariantCulture) == x.Trim().ToLower(CultureInfo.InvariantCulture));
            if (deviceIdentifierColumnIndex < 0)
            {
                throw new CsvMissingColumnException(deviceIdentifierHeader);
            }

            // Parameters whose header is absent are dropped here instead of failing. A missing
            // column therefore raises CsvMissingColumnException only when a matched row tries to
            // read it, and Domain and Registrar fall back to empty.
            var columnIndices = parameterHeader.ToDictionary(x => x.Key, x => columnHeaders.IndexOf(y => y.Trim().ToLower(CultureInfo.InvariantCulture) == x.Value.Trim().ToLower(CultureInfo.InvariantCulture)))
                                          .Where(x => x.Value >= 0)
                                          .ToDictionary(x => x.Key, x => x.Value);

            // Every selected device gets an entry, with an empty list when no row names it. If no
            // row matches any device, no cell is parsed and no parameter column is required.
            return deviceCache.Devices.SelectedDevices.ToDictionary(x => x, x => GetAccountsToAdd(x, csvData, deviceIdentifierColumnIndex, columnIndices));
        }

        private IList<SipAddAccountParameters> GetAccountsToAdd(DeviceViewModel device, CsvData csvData, int deviceIdentifierColumnIndex, IDictionary<Parameter, int> columnIndices)
        {
            // Range(1, RowCount - 1) skips the header, and for a header-only file it is empty.
            // Rows keep file order, and a row that identifies several selected devices is added
            // for each of them.
            return Enumerable.Range(1, csvData.RowCount - 1)
                            .Where(rowIndex => IsMapping(csvData[rowIndex, deviceIdentifierColumnIndex], device))
                            .Select(rowIndex => GetParameters(csvData, rowIndex, columnIndices))
                            .ToList();
        }

        private static bool IsMapping(string deviceIdentifier, DeviceViewModel device)
        {
            // The MAC comparison comes first, with both sides passed through UnifyMacAddress
            // before comparing.
            if (AddressUnify.UnifyMacAddress(deviceIdentifier) == AddressUnify.UnifyMacAddress(device.MacAddress))
            {
                return true;
            }

            // An identifier like host:5060 splits into two parts and matches a device at that host
            // whose Port is 5060. An identifier with no colon compares only the address. A
            // colon-separated MAC splits into more than two parts, so only the MAC check above can
            // match it.
            string[] ipSplit = deviceIdentifier.Split(':');
            if (ipSplit.Length == 1 && AddressUnify.UnifyAddress(deviceIdentifier) == AddressUnify.UnifyAddress(device.Address.ToString()))
            {
                return true;
            }
            // A non-numeric port makes TryParse fail, so the row does not match.
            if (ipSplit.Length == 2 && AddressUnify.UnifyAddress(ipSplit[0]) == AddressUnify.UnifyAddress(device.Address.ToString()) && Int32.TryParse(ipSplit[1], out int port) && port == device.Port)
            {
                return true;
            }
            return false;
        }

        private SipAddAccountParameters GetParameters(CsvData csvData, int rowIndex, IDictionary<Parameter, int> columnIndices)
        {
            // The flags, the transport mode and the text fields other than domain and registrar
            // need their column. Domain and registrar default to an empty string when their column
            // is absent.
            bool enabled = ParseBool(csvData, rowIndex, columnIndices, Parameter.Enabled);
            bool isDefault = ParseBool(csvData, rowIndex, columnIndices, Parameter.IsDefault);
            bool autoAnswerEnabled = ParseBool(csvData, rowIndex, columnIndices, Parameter.AutoAnswerEnabled);

            string name = ParseString(csvData, rowIndex, columnIndices, Parameter.Name);
            string userId = ParseString(csvData, rowIndex, columnIndices, Parameter.UserId);
            string domain = ParseString(csvData, rowIndex, columnIndices, Parameter.Domain, string.Empty);
            string password = ParseString(csvData, rowIndex, columnIndices, Parameter.Password);
            string authenticationId = ParseString(csvData, rowIndex, columnIndices, Parameter.AuthenticationId);
            string callerId = ParseString(csvData, rowIndex, columnIndices, Parameter.CallerId);
            string registrar = ParseString(csvData, rowIndex, columnIndices, Parameter.Registrar, string.Empty);
            var transportMode = ParseTransportMode(csvData, rowIndex, columnIndices, Parameter.TransportMode);

            return new SipAddAccountParameters(enabled, isDefault, autoAnswerEnabled, name, userId, domain, password, authenticationId, callerId, registrar, transportMode);
        }

        private bool ParseBool(CsvData csvData, int rowIndex, IDictionary<Parameter, int> columnIndices, Parameter parameter)
        {
            try
            {
                // A KeyNotFoundException here means the header was not found during import, so it
                // is reported with the CSV column name. An unparsable value becomes a
                // CsvCellParseException carrying the row index, column index and raw text.
                return ParameterParse.ToBool(csvData[rowIndex, columnIndices[parameter]]);
            }
            catch (KeyNotFoundException)
            {
                throw new CsvMissingColumnException(parameterHeader[parameter]);
            }
            catch (ParameterParseException)
            {
                throw new CsvCellParseException(rowIndex, columnIndices[parameter], csvData[rowIndex, columnIndices[parameter]]);
            }
        }

        private string ParseString(CsvData csvData, int rowIndex, IDictionary<Parameter, int> columnIndices, Parameter parameter)
        {
            try
            {
                return csvData[rowIndex, columnIndices[parameter]];
            }
            catch (KeyNotFoundException)
            {
                throw new CsvMissingColumnException(parameterHeader[parameter]);
            }
        }

        /// <summary>
        /// Unlike the overload above, an absent column yields defaultValue instead of an exception.
        /// An empty cell in a present column is still returned as read.
        /// </summary>
        private string ParseString(CsvData csvData, int rowIndex, IDictionary<Parameter, int> columnIndices, Parameter parameter, string defaultValue)
        {
            try
            {
                return csvData[rowIndex, columnIndices[parameter]];
            }
            catch (KeyNotFoundException)
            {
                return defaultValue;
            }
        }

        private TransportMode ParseTransportMode(CsvData csvData, int rowIndex, IDictionary<Parameter, int> columnIndices, Parameter parameter)
        {
            try
            {
                // Same error mapping as ParseBool, using ParameterParse.ToTransportMode on the
                // cell text.
                return ParameterParse.ToTransportMode(csvData[rowIndex, columnIndices[parameter]]);
            }
            catch (KeyNotFoundException)
            {
                throw new CsvMissingColumnException(parameterHeader[parameter]);
            }
            catch (ParameterParseException)
            {
                throw new CsvCellParseException(rowIndex, columnIndices[parameter], csvData[rowIndex, columnIndices[parameter]]);
            }
        }
    }
}
