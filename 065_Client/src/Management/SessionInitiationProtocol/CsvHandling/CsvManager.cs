/*
 * Holds one loaded CSV table and ties its rows to devices in the device cache. Setting
 * ColumnIndicesForDeviceMapping picks which column feeds each identification type. That rebuilds
 * one dictionary per CSV row, then builds a CsvToDevicesCacheMapping from those dictionaries,
 * which answers row-to-device and device-to-row lookups. Until a column map is set, every lookup
 * returns an empty result.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Client.Common.CsvParser;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.SessionInitiationProtocol.CsvHandling
{
    public class CsvManager
    {
        private readonly IDeviceCache deviceCache;

        private CsvToDevicesCacheMapping csvToDevicesCacheMapping;
        private Dictionary<DeviceIdentificationType, int> columnIndicesForDeviceMapping;
        private List<Dictionary<DeviceIdentificationType, string>> deviceMappingData;

        public CsvManager(IDeviceCache deviceCache, CsvData csvData)
        {
            this.deviceCache = deviceCache;
            CsvData = csvData;
            // This goes through the setter, which at this point builds a mapping from null data;
            // the backing fields are then reset to null again below.
            ColumnIndicesForDeviceMapping = null;
            deviceMappingData = null;

            CsvColumnReferenceType = CsvColumnReferenceType.CsvFirstLine;
            CsvColumnReferenceLabels = null;

            SkipMappingFirstLineInCsvFile = true;
            csvToDevicesCacheMapping = null;
            columnIndicesForDeviceMapping = null;
        }

        public CsvData CsvData { get; }

        public Dictionary<DeviceIdentificationType, int> ColumnIndicesForDeviceMapping
        {
            get => columnIndicesForDeviceMapping;
            set
            {
                columnIndicesForDeviceMapping = value;
                // Must run before the mapping is built, because the mapping's constructor reads
                // the deviceMappingData this call fills.
                UpdateDeviceMappingData();
                csvToDevicesCacheMapping = new CsvToDevicesCacheMapping(deviceCache, deviceMappingData);
            }
        }

        public CsvColumnReferenceType CsvColumnReferenceType { get; set; }

        public IReadOnlyList<string> CsvColumnReferenceLabels { get; set; }

        public bool SkipMappingFirstLineInCsvFile { get; set; }

        public bool IsDeviceIdentificationInUse(DeviceIdentificationType deviceIdentificationType)
        {
            // Port counts as in use when any row had an address split into host and port, even if
            // no column was mapped to Port.
            return deviceMappingData != null && deviceMappingData.Any(x => x.ContainsKey(deviceIdentificationType));
        }

        public Dictionary<DeviceIdentificationType, string> GetDeviceIdentificationStrings(int rowIndexCsv)
        {
            // Returns the stored row dictionary itself, so a caller's changes show up in later
            // lookups. The index must lie within the CSV's row count.
            return deviceMappingData == null ? new Dictionary<DeviceIdentificationType, string>() : deviceMappingData[rowIndexCsv];
        }

        public List<int> GetCsvRowIndices(int deviceCacheIndex)
        {
            return csvToDevicesCacheMapping?.GetCsvRowIndices(deviceCacheIndex) ?? new List<int>();
        }

        public List<int> GetDeviceCacheIndices(int rowIndex)
        {
            return csvToDevicesCacheMapping?.GetDeviceCacheIndices(rowIndex) ?? new List<int>();
        }

        private void UpdateDeviceMappingData()
        {
            // The old mapping data is cleared here, and the setter then builds a fresh mapping from
            // it.
            if (CsvData == null || columnIndicesForDeviceMapping == null)
            {
                deviceMappingData = null;
                csvToDevicesCacheMapping = null;
                return;
            }

            deviceMappingData = new List<Dictionary<DeviceIdentificationType, string>>();
            for (var rowIndex = 0; rowIndex < CsvData.RowCount; rowIndex++)
            {
                var row = columnIndicesForDeviceMapping
                    .ToDictionary(x => x.Key, x => CsvData[rowIndex, x.Value]);

                if (row.ContainsKey(DeviceIdentificationType.Address) && row[DeviceIdentificationType.Address].Split(':').Length == 2)
                {
                    var addressParts = row[DeviceIdentificationType.Address].Split(':');
                    row[DeviceIdentificationType.Address] = addressParts[0];
                    row[DeviceIdentificationType.Port] = addressParts[1];
                }

                deviceMappingData.Add(row);
            }
        }
    }
}
