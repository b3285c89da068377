/*
 * Matches rows of a CSV file to devices in the device cache and keeps the result in both
 * directions. The constructor first indexes cached devices by unified IP address and by unified
 * MAC address. It then collects candidate devices for each row from those two indexes and filters
 * them with IsMatching. Finally it inverts the row-to-device lists into device-to-row lists. Both
 * lookups are computed once, so a change to the cache or the rows needs a new instance.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.SessionInitiationProtocol.CsvHandling
{
    public class CsvToDevicesCacheMapping
    {
        /// <summary>
        /// One list per cached device, in cache order, holding the CSV row indices that match it;
        /// null when there was no row data.
        /// </summary>
        private readonly List<List<int>> csvRowIndicesPerDeviceCacheIndex;
        /// <summary>
        /// One list per CSV row holding the matching cache indices; also null when there was no row
        /// data.
        /// </summary>
        private readonly List<List<int>> deviceCacheIndicesPerCsvRowIndex;

        public CsvToDevicesCacheMapping(IDeviceCache deviceCache, IReadOnlyList<IReadOnlyDictionary<DeviceIdentificationType, string>> csvMappingDeviceData)
        {
            if (csvMappingDeviceData == null)
            {
                Log.Error("CSV interpretation failure");
                csvRowIndicesPerDeviceCacheIndex = null;
                deviceCacheIndicesPerCsvRowIndex = null;
                return;
            }

            if (csvMappingDeviceData.Count == 0)
            {
                Log.Debug("CSV mapping device data is empty");
                csvRowIndicesPerDeviceCacheIndex = null;
                deviceCacheIndicesPerCsvRowIndex = null;
                return;
            }

            // Row lists are built first because the inverted lists are derived from them.
            deviceCacheIndicesPerCsvRowIndex = GetDeviceCacheIndicesPerCsvRowIndex(csvMappingDeviceData, deviceCache);
            csvRowIndicesPerDeviceCacheIndex = GetInvertMapping(deviceCacheIndicesPerCsvRowIndex, deviceCache.Devices.Count);
        }

        public List<int> GetCsvRowIndices(int deviceCacheIndex)
        {
            // Indices past the end give an empty list; for valid indices the stored list itself is
            // returned, not a copy.
            return csvRowIndicesPerDeviceCacheIndex != null && deviceCacheIndex < csvRowIndicesPerDeviceCacheIndex.Count ? csvRowIndicesPerDeviceCacheIndex[deviceCacheIndex] : new List<int>();
        }

        public List<int> GetDeviceCacheIndices(int csvRowIndex)
        {
            return deviceCacheIndicesPerCsvRowIndex != null && csvRowIndex < deviceCacheIndicesPerCsvRowIndex.Count ? deviceCacheIndicesPerCsvRowIndex[csvRowIndex] : new List<int>();
        }

        private static List<List<int>> GetDeviceCacheIndicesPerCsvRowIndex(IReadOnlyList<IReadOnlyDictionary<DeviceIdentificationType, string>> csvMappingDeviceData, IDeviceCache deviceCache)
        {
            var addressTableIndex = new Dictionary<string, List<int>>();
            var macAddressTableIndex = new Dictionary<string, List<int>>();
            // Several devices may share a unified address or MAC, so each key maps to a list of
            // cache indices.
            for (var cacheIndex = 0; cacheIndex < deviceCache.Devices.Count; cacheIndex++)
            {
                var addressString = AddressUnify.UnifyAddress(deviceCache.Devices[cacheIndex].Address.ToString());
                if (!addressTableIndex.ContainsKey(addressString))
                {
                    addressTableIndex[addressString] = new List<int>();
                }

                addressTableIndex[addressString].Add(cacheIndex);

                var macString = AddressUnify.UnifyMacAddress(deviceCache.Devices[cacheIndex].MacAddress);
                if (!macAddressTableIndex.ContainsKey(macString))
                {
                    macAddressTableIndex[macString] = new List<int>();
                }

                macAddressTableIndex[macString].Add(cacheIndex);
            }

            var deviceCacheIndicesPerCsvRowIndex = new List<List<int>>();
            foreach (var csvDeviceDataMappingRow in csvMappingDeviceData)
            {
                var deviceListCacheIndices = new List<int>();
                // A row offers candidates only through Address or MacAddress. A row with neither,
                // such as one holding only Port, matches no device.
                if (csvDeviceDataMappingRow.TryGetValue(DeviceIdentificationType.Address, out var addressString))
                {
                    var addressUnify = AddressUnify.UnifyAddress(addressString);
                    if (addressTableIndex.TryGetValue(addressUnify, out var devicesFromAddressMapping))
                    {
                        foreach (var deviceCacheIndex in devicesFromAddressMapping)
                        {
                            deviceListCacheIndices.Add(deviceCacheIndex);
                        }
                    }
                }

                if (csvDeviceDataMappingRow.TryGetValue(DeviceIdentificationType.MacAddress, out var macString))
                {
                    var macAddressUnify = AddressUnify.UnifyMacAddress(macString);
                    if (macAddressTableIndex.TryGetValue(macAddressUnify, out var devicesFromMacAddressMapping))
                    {
                        foreach (var deviceCacheIndex in devicesFromMacAddressMapping)
                        {
                            deviceListCacheIndices.Add(deviceCacheIndex);
                        }
                    }
                }

                // Distinct drops devices found by both address and MAC. IsMatching then removes
                // candidates that disagree on another given field, for example a device found by
                // address whose MAC differs from the row's.
                var indices = deviceListCacheIndices.Distinct().Where(deviceCacheIndex => IsMatching(csvDeviceDataMappingRow, deviceCache.Devices[deviceCacheIndex])).ToList();
                deviceCacheIndicesPerCsvRowIndex.Add(indices);
            }

            return deviceCacheIndicesPerCsvRowIndex;
        }

        /// <summary>
        /// empty parameters are approved as equal to devices existing parameters
        /// </summary>
        private static bool IsMatching(IReadOnlyDictionary<DeviceIdentificationType, string> csvRowMappingDeviceData, DeviceViewModel device)
        {
            // Checks run in the order MAC, address, port, and the first disagreement rejects the
            // device.
            var useMac = csvRowMappingDeviceData.TryGetValue(DeviceIdentificationType.MacAddress, out var rowMac);
            if (useMac && AddressUnify.UnifyMacAddress(device.MacAddress) != AddressUnify.UnifyMacAddress(rowMac))
            {
                return false;
            }

            var useAddress = csvRowMappingDeviceData.TryGetValue(DeviceIdentificationType.Address, out var rowAddress);
            if (useAddress && AddressUnify.UnifyAddress(device.Address.ToString()) != AddressUnify.UnifyAddress(rowAddress))
            {
                return false;
            }

            var usePort = csvRowMappingDeviceData.TryGetValue(DeviceIdentificationType.Port, out var rowPort);
            if (!usePort)
            {
                return true;
            }

            // Port text that int.TryParse rejects, such as "abc" or "", makes the row match no
            // device; "5060" matches only a device whose Port is 5060.
            var isInt = int.TryParse(rowPort, out var rowPortInt);
            return isInt && device.Port == rowPortInt;
        }

        private static List<List<int>> GetInvertMapping(List<List<int>> originalList, int invertedListCount)
        {
            // Every device index gets a list up front, so a device matched by no row still returns
            // an empty list rather than failing.
            var invertedList = new List<List<int>>(invertedListCount);
            for (var i = 0; i < invertedListCount; i++)
            {
                invertedList.Add(new List<int>());
            }

            // Rows are visited in ascending order, so each inner list stays sorted: row lists
            // [[2],[0,2]] with three devices become [[1],[],[0,1]].
            for (var originalIndex = 0; originalIndex < originalList.Count; originalIndex++)
            {
                foreach (var invertedIndex in originalList[originalIndex])
                {
                    invertedList[invertedIndex].Add(originalIndex);
                }
            }

            return invertedList;
        }
    }
}
