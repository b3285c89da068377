/*
 * Shared state for the credential wizard. The device cache is fixed at construction. The method
 * type, CSV data, per-device rows, devices to act on and a cache-validity flag are set later by
 * whoever holds the state.
 */
using System.Collections.Generic;
using Client.Common.CsvParser;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.DeviceCredentials.Shared.Wizard
{
    abstract class WizardStateBase
    {
        protected WizardStateBase(IDeviceCache deviceCache)
        {
            DeviceCache = deviceCache;
        }

        public MethodType MethodType { get; set; }
		public IDeviceCache DeviceCache { get; }
		public CsvData CsvData { get; set; }
		public List<CsvDataForDevice> CsvDataForDevices { get; set; }
		public List<DeviceActionDataBase> DevicesToOperateOn { get; set; }
		public bool ExtractedDataFromCacheIsInvalid { get; set; }
    }

    class DeviceActionDataBase
    {
		public DeviceDataFromCache DeviceDataFromCache { get; set; }
		/// <summary>
		/// Reports false when no cache entry is attached, so rows without cached data never count
		/// as selected.
		/// </summary>
		public bool DeviceIsSelected => this.DeviceDataFromCache != null && this.DeviceDataFromCache.IsSelected;

		public string ServerName { get; set; }
		public string MacAddress { get; set; }
		public string Address { get; set; }
        public int? Port { get; set; }
		public string User { get; set; }
        public string Password { get; set; }
    }
}
