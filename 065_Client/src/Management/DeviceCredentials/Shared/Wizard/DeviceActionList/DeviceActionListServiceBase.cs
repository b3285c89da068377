/*
 * Matches each CSV row in the wizard state against devices in the device cache and records, per
 * row, either action data for the matched device or a reason why no action applies.
 * ExtractDataFromCache turns cached devices into DeviceDataFromCache entries with an access status
 * and a selected flag, and six lookup indexes are built lazily from that list, keyed by MAC,
 * address, or address and port, each with or without server name. UpdateActionList chooses the key
 * kind, counts matches per row, then marks devices hit by several rows as CSV doublets. Subclasses
 * supply the device conversion, the action data and whether access status is ignored.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using Log = Telvonex.Core.Logging.Log;

namespace Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList
{
	internal abstract class DeviceActionListServiceBase : IDeviceActionListServiceBase
	{
		private readonly IInvalidDeviceService invalidDeviceService;
		/// <summary>
		/// When true, GetActionIsPossibleAndIntendedAndTextGeneric skips the not-supported,
		/// not-accessible and maintenance checks.
		/// </summary>
		protected abstract bool IgnoreAccessStatus { get; }

		/// <remarks>
		/// The deviceDataFromCacheList and the device*FromCacheList must always be updated at the same time (or sequentially).
		/// </remarks>
		private List<DeviceDataFromCache> deviceDataFromCacheListValueBehind;
		/// <summary>
		/// Lazy per-key indexes over the device list; null means not yet built, and only the
		/// DeviceDataFromCacheList setter clears them.
		/// </summary>
		private DeviceDataFromCacheListGeneric<string> deviceDataFromCachePerMacAddressValueBehind;
		private DeviceDataFromCacheListGeneric<ServerNameAndOtherData<string>> deviceDataFromCachePerServerAndMacAddressValueBehind;
		private DeviceDataFromCacheListGeneric<string> deviceDataFromCachePerAddressValueBehind;
		private DeviceDataFromCacheListGeneric<ServerNameAndOtherData<string>> deviceDataFromCachePerServerAndAddressValueBehind;
		private DeviceDataFromCacheListGeneric<AddressAndPortData> deviceDataFromCachePerAddressAndPortValueBehind;
		private DeviceDataFromCacheListGeneric<ServerNameAndOtherData<AddressAndPortData>> deviceDataFromCachePerServerAndAddressAndPortValueBehind;

		protected DeviceActionListServiceBase(IInvalidDeviceService invalidDeviceService)
		{
			this.invalidDeviceService = invalidDeviceService;
			// Starting with a null list makes the first ExtractDataFromCacheIfNotDoneOrIfInvalid
			// call extract from the cache.
			DeviceDataFromCacheList = null;
		}

		public WizardStateBase WizardState { get; set; }
		public bool UseMacAddress { get; private set; }
		public bool PortChosenFromCsvExists { get; private set; }
		public bool UseSpecifiedServer { get; private set; }
		public List<DeviceActData> DeviceActDataList { get; private set; }

		/// <summary>
		/// Access to the private member <see cref="deviceDataFromCacheListValueBehind"/> should always be through this property.
		/// </summary>
		private List<DeviceDataFromCache> DeviceDataFromCacheList
		{
			get => deviceDataFromCacheListValueBehind;
			// Clearing every index before storing the new list keeps them from serving entries of
			// an older list; each is rebuilt on its next read.
			set
			{
				deviceDataFromCachePerMacAddressValueBehind = null;
				deviceDataFromCachePerServerAndMacAddressValueBehind = null;
				deviceDataFromCachePerAddressValueBehind = null;
				deviceDataFromCachePerServerAndAddressValueBehind = null;
				deviceDataFromCachePerAddressAndPortValueBehind = null;
				deviceDataFromCachePerServerAndAddressAndPortValueBehind = null;
				deviceDataFromCacheListValueBehind = value;
			}
		}

		/// <summary>
		/// Returns null while the list is null; otherwise it builds the index once, skipping
		/// devices without a MAC address, and reuses it until the list is replaced.
		/// </summary>
		private DeviceDataFromCacheListGeneric<string> DeviceDataFromCachePerMacAddress
		{
			get
			{
				if (DeviceDataFromCacheList == null)
				{
					deviceDataFromCachePerMacAddressValueBehind = null;
				}
				else if (deviceDataFromCachePerMacAddressValueBehind == null)
				{
					deviceDataFromCachePerMacAddressValueBehind = new DeviceDataFromCacheListGeneric<string>();
					foreach (DeviceDataFromCache x in DeviceDataFromCacheList)
					{
						if (x.MacAddress != null)
						{
							deviceDataFromCachePerMacAddressValueBehind.Add(x.MacAddress, x, x.IsSelected);
						}
					}
				}

				return deviceDataFromCachePerMacAddressValueBehind;
			}
		}

		private DeviceDataFromCacheListGeneric<ServerNameAndOtherData<string>> DeviceDataFromCachePerServerAndMacAddress
		{
			get
			{
				if (DeviceDataFromCacheList == null)
				{
					deviceDataFromCachePerServerAndMacAddressValueBehind = null;
				}
				else if (deviceDataFromCachePerServerAndMacAddressValueBehind == null)
				{
					deviceDataFromCachePerServerAndMacAddressValueBehind = new DeviceDataFromCacheListGeneric<ServerNameAndOtherData<string>>();
					foreach (DeviceDataFromCache x in DeviceDataFromCacheList)
					{
						if (x.MacAddress != null)
						{
							deviceDataFromCachePerServerAndMacAddressValueBehind.Add(new ServerNameAndOtherData<string>(x.ServerName, x.MacAddress), x, x.IsSelected);
						}
					}
				}

				return deviceDataFromCachePerServerAndMacAddressValueBehind;
			}
		}

		private DeviceDataFromCacheListGeneric<string> DeviceDataFromCachePerAddress
		{
			get
			{
				if (DeviceDataFromCacheList == null)
				{
					deviceDataFromCachePerAddressValueBehind = null;
				}
				else if (deviceDataFromCachePerAddressValueBehind == null)
				{
					deviceDataFromCachePerAddressValueBehind = new DeviceDataFromCacheListGeneric<string>();
					foreach (DeviceDataFromCache x in DeviceDataFromCacheList)
					{
						if (x.Address != null)
						{
							deviceDataFromCachePerAddressValueBehind.Add(x.Address, x, x.IsSelected);
						}
					}
				}

				return deviceDataFromCachePerAddressValueBehind;
			}
		}

		private DeviceDataFromCacheListGeneric<ServerNameAndOtherData<string>> DeviceDataFromCachePerServerAndAddress
		{
			get
			{
				if (DeviceDataFromCacheList == null)
				{
					deviceDataFromCachePerServerAndAddressValueBehind = null;
				}
				else if (deviceDataFromCachePerServerAndAddressValueBehind == null)
				{
					deviceDataFromCachePerServerAndAddressValueBehind = new DeviceDataFromCacheListGeneric<ServerNameAndOtherData<string>>();
					foreach (DeviceDataFromCache x in DeviceDataFromCacheList)
					{
						if (x.Address != null)
						{
							ServerNameAndOtherData<string> key = new ServerNameAndOtherData<string>(x.ServerName, x.Address);
							deviceDataFromCachePerServerAndAddressValueBehind.Add(key, x, x.IsSelected);
						}
					}
				}

				return deviceDataFromCachePerServerAndAddressValueBehind;
			}
		}

		/// <summary>
		/// Devices without an address are skipped; the cached port goes into the key as is, so a
		/// CSV row only matches when both address and port are equal.
		/// </summary>
		private DeviceDataFromCacheListGeneric<AddressAndPortData> DeviceDataFromCachePerAddressAndPort
		{
			get
			{
				if (DeviceDataFromCacheList == null)
				{
					deviceDataFromCachePerAddressAndPortValueBehind = null;
				}
				else if (deviceDataFromCachePerAddressAndPortValueBehind == null)
				{
					deviceDataFromCachePerAddressAndPortValueBehind = new DeviceDataFromCacheListGeneric<AddressAndPortData>();
					foreach (DeviceDataFromCache x in DeviceDataFromCacheList)
					{
						if (x.Address != null)
						{
							AddressAndPortData key = new AddressAndPortData(x.Address, x.Port);
							deviceDataFromCachePerAddressAndPortValueBehind.Add(key, x, x.IsSelected);
						}
					}
				}

				return deviceDataFromCachePerAddressAndPortValueBehind;
			}
		}

		private DeviceDataFromCacheListGeneric<ServerNameAndOtherData<AddressAndPortData>> DeviceDataFromCachePerServerAndAddressAndPort
		{
			get
			{
				if (DeviceDataFromCacheList == null)
				{
					deviceDataFromCachePerServerAndAddressAndPortValueBehind = null;
				}
				else if (deviceDataFromCachePerServerAndAddressAndPortValueBehind == null)
				{
					deviceDataFromCachePerServerAndAddressAndPortValueBehind = new DeviceDataFromCacheListGeneric<ServerNameAndOtherData<AddressAndPortData>>();
					foreach (DeviceDataFromCache x in DeviceDataFromCacheList)
					{
						if (x.Address != null)
						{
							AddressAndPortData addressAndPortData = new AddressAndPortData(x.Address, x.Port);
							ServerNameAndOtherData<AddressAndPortData> key = new ServerNameAndOtherData<AddressAndPortData>(x.ServerName, addressAndPortData);
							deviceDataFromCachePerServerAndAddressAndPortValueBehind.Add(key, x, x.IsSelected);
						}
					}
				}

				return deviceDataFromCachePerServerAndAddressAndPortValueBehind;
			}
		}

		/// <summary>
		/// WizardState is read without a null check here, so it must be set before this is called;
		/// afterwards the invalid flag is cleared so later calls reuse the list.
		/// </summary>
		public void ExtractDataFromCacheIfNotDoneOrIfInvalid()
		{
			if (DeviceDataFromCacheList == null || WizardState.ExtractedDataFromCacheIsInvalid)
			{
				ExtractDataFromCache();
				WizardState.ExtractedDataFromCacheIsInvalid = false;
			}
		}

		/// <summary>
		/// With no wizard state or no CSV rows, the result is an empty list and the cache is not
		/// read.
		/// </summary>
		public void UpdateActionList(bool selectedOnly)
		{
			List<CsvDataForDevice> csvDataForDevices = WizardState?.CsvDataForDevices;
			if (csvDataForDevices == null || csvDataForDevices.Count == 0)
			{
				DeviceActDataList = new List<DeviceActData>();
				return;
			}

			// All items in the csv-file to software is processed in the same way --> Determined by the first one (assuming first one has been selected). 
			UseMacAddress = csvDataForDevices[0].MacAddress != null;
			// The port is checked per row below, so address rows with and without a port can be
			// mixed, while MAC versus address and server use follow the first row.
			PortChosenFromCsvExists = csvDataForDevices.Any(x => x.Port.HasValue);

			UseSpecifiedServer = csvDataForDevices[0].ServerName != null;

			// Extraction happens after the mode flags are set but before any index is read,
			// because the indexes are built from the extracted list.
			ExtractDataFromCacheIfNotDoneOrIfInvalid();

			DeviceActDataList = new List<DeviceActData>(csvDataForDevices.Count);
			foreach (CsvDataForDevice csvData in csvDataForDevices)
			{
				DeviceDataFromCache device = null;
				NoActionReason noActionReason = NoActionReason.None;
				if (UseMacAddress)
				{
					if (UseSpecifiedServer)
					{
						if (csvData.ServerName != null)
						{
							// Exactly one match gives the device; several give an inventory
							// doublet reason and none a no-corresponding reason, the same pattern
							// used in every branch below.
							List<DeviceDataFromCache> list = DeviceDataFromCachePerServerAndMacAddress.GetList(new ServerNameAndOtherData<string>(csvData.ServerName, csvData.MacAddress), selectedOnly);
							if (list.Count == 1)
							{
								device = list[0];
							}
							else if (list.Count > 1)
							{
								noActionReason = NoActionReason.InventoryDoubletServerAndMac;
							}
							else
							{
								noActionReason = NoActionReason.CsvNoCorrespondingServerAndMac;
							}
						}
						else
						{
							// A row without a server name while the first row had one is logged
							// and keeps a null device and the None reason.
							Log.Error("Failure when matching csv file and device inventory");
						}
					}
					else
					{
						List<DeviceDataFromCache> list = DeviceDataFromCachePerMacAddress.GetList(csvData.MacAddress, selectedOnly);
						if (list.Count == 1)
						{
							device = list[0];
						}
						else if (list.Count > 1)
						{
							noActionReason = NoActionReason.InventoryDoubletMac;
						}
						else
						{
							noActionReason = NoActionReason.CsvNoCorrespondingMac;
						}
					}
				}
				else
				{
					if (csvData.Port.HasValue)
					{
						if (UseSpecifiedServer)
						{
							if (csvData.ServerName != null)
							{
								List<DeviceDataFromCache> list = DeviceDataFromCachePerServerAndAddressAndPort.GetList(new ServerNameAndOtherData<AddressAndPortData>(csvData.ServerName, new AddressAndPortData(csvData.Address, csvData.Port.Value)), selectedOnly);
								if (list.Count == 1)
								{
									device = list[0];
								}
								else if (list.Count > 1)
								{
									noActionReason = NoActionReason.InventoryDoubletServerAndAddressAndPort;
								}
								else
								{
									noActionReason = NoActionReason.CsvNoCorrespondingServerAndAddressAndPort;
								}
							}
							else
							{
								Log.Error("Failure when matching csv file and device inventory");
							}
						}
						else
						{
							List<DeviceDataFromCache> list = DeviceDataFromCachePerAddressAndPort.GetList(new AddressAndPortData(csvData.Address, csvData.Port.Value), selectedOnly);
							if (list.Count == 1)
							{
								device = list[0];
							}
							else if (list.Count > 1)
							{
								noActionReason = NoActionReason.InventoryDoubletAddressAndPort;
							}
							else
							{
								noActionReason = NoActionReason.CsvNoCorrespondingAddressAndPort;
							}
						}
					}
					else
					{
						if (UseSpecifiedServer)
						{
							if (csvData.ServerName != null)
							{
								List<DeviceDataFromCache> list = DeviceDataFromCachePerServerAndAddress.GetList(new ServerNameAndOtherData<string>(csvData.ServerName, csvData.Address), selectedOnly);
								if (list.Count == 1)
								{
									device = list[0];
								}
								else if (list.Count > 1)
								{
									noActionReason = NoActionReason.InventoryDoubletServerAndAddress;
								}
								else
								{
									noActionReason = NoActionReason.CsvNoCorrespondingServerAndAddress;
								}
							}
							else
							{
								Log.Error("Failure when matching csv file and device inventory");
							}
						}
						else
						{
							List<DeviceDataFromCache> list = DeviceDataFromCachePerAddress.GetList(csvData.Address, selectedOnly);
							if (list.Count == 1)
							{
								device = list[0];
							}
							else if (list.Count > 1)
							{
								noActionReason = NoActionReason.InventoryDoubletAddress;
							}
							else
							{
								noActionReason = NoActionReason.CsvNoCorrespondingAddress;
							}
						}
					}
				}

				// The device is null whenever no single match was found; the subclass builds the
				// action data from it and the CSV row.
				DeviceActDataList.Add(new DeviceActData(GetDeviceActionData(device, csvData), noActionReason));
			}

			// Must run after every row is added, since doublets can only be found across the whole
			// list.
			UpdateForMultipleLinesInCsvFileForSameDevice(DeviceActDataList);
		}

		protected abstract DeviceDataFromCache GetDeviceDataFromCache(DeviceViewModel device, DeviceAccessStatus accessStatus, bool isSelected);

		protected abstract DeviceActionDataBase GetDeviceActionData(DeviceDataFromCache deviceDataFromCache, CsvDataForDevice csvDataForDevice);

		/// <summary>
		/// Checks run in a fixed order and the first failing one sets the text: missing action
		/// data, unselected device when exclusion is requested, a stored no-action reason, then not
		/// supported, not accessible and maintenance unless IgnoreAccessStatus is true.
		/// </summary>
		protected void GetActionIsPossibleAndIntendedAndTextGeneric(DeviceActData deviceActData, bool excludeDevicesNotSelectedChecked, out bool actionIsPossibleAndIntended, out string text)
		{
			if (deviceActData?.DeviceActionData == null)
			{
				actionIsPossibleAndIntended = false;
				text = Resources.DeviceCredentialsAdjustProvide_NoAction;
				return;
			}

			if (!deviceActData.DeviceActionData.DeviceIsSelected & excludeDevicesNotSelectedChecked)
			{
				actionIsPossibleAndIntended = false;
				text = Resources.DeviceCredentialsAdjustProvide_NoActionDeviceIsNotSelected;
				return;
			}

			if (deviceActData.NoActionReason != NoActionReason.None)
			{
				actionIsPossibleAndIntended = false;

				switch (deviceActData.NoActionReason)
				{
					case NoActionReason.None:
						text = Resources.DeviceCredentialsAdjustProvide_NoAction;
						return;

					case NoActionReason.CsvDoublet:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionMultipleLinesInCsvFileForSameDevice;
						return;

					case NoActionReason.CsvNoCorrespondingMac:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisMacAddress;
						return;

					case NoActionReason.CsvNoCorrespondingServerAndMac:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisServerNameAndMacAddress;
						return;

					case NoActionReason.CsvNoCorrespondingAddress:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisAddress;
						return;

					case NoActionReason.CsvNoCorrespondingAddressAndPort:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisAddressAndPort;
						return;

					case NoActionReason.CsvNoCorrespondingServerAndAddress:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisServerNameAndAddress;
						return;

					case NoActionReason.CsvNoCorrespondingServerAndAddressAndPort:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionNoDeviceWithThisServerNameAddressAndPort;
						return;

					case NoActionReason.InventoryDoubletMac:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisMacAddress;
						return;

					case NoActionReason.InventoryDoubletServerAndMac:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionMultiDevicesWithServerNameAndMacAaddress;
						return;

					case NoActionReason.InventoryDoubletAddress:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisAddress;
						return;

					case NoActionReason.InventoryDoubletAddressAndPort:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisAddressAndPort;
						return;

					case NoActionReason.InventoryDoubletServerAndAddress:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionMultipleDevicesWithThisServerNameAndAddress;
						return;

					case NoActionReason.InventoryDoubletServerAndAddressAndPort:
						text = Resources.DeviceCredentialsAdjustProvide_NoActionMultDevicesWithThisServerNameAddressAndPort;
						return;

					default:
						text = Resources.DeviceCredentialsAdjustProvide_NoAction;
						return;
				}
			}

			if (!IgnoreAccessStatus)
			{
				if (deviceActData.DeviceActionData.DeviceDataFromCache?.AccessStatus == DeviceAccessStatus.NotSupported)
				{
					actionIsPossibleAndIntended = false;
					text = Resources.DeviceCredentialsAdjustProvide_NoActionDeviceIsNotSupported;
					return;
				}
			}

			if (!IgnoreAccessStatus)
			{
				if (deviceActData.DeviceActionData.DeviceDataFromCache?.AccessStatus == DeviceAccessStatus.NotAccessible)
				{
					actionIsPossibleAndIntended = false;
					text = Resources.DeviceCredentialsAdjustProvide_NoActionDeviceCannotBeAccessed;
					return;
				}
			}

			if (!IgnoreAccessStatus)
			{
				if (deviceActData.DeviceActionData.DeviceDataFromCache?.AccessStatus == DeviceAccessStatus.OngoingMaintenance)
				{
					actionIsPossibleAndIntended = false;
					text = Resources.DeviceCredentialsAdjustProvide_NoActionDeviceIsBusy;
					return;
				}
			}

			// Only a row that passed every check is possible and intended, with empty text.
			actionIsPossibleAndIntended = true;
			text = "";
		}

		/// <summary>
		/// A missing cache leaves the list null, so the index properties also return null.
		/// </summary>
		private void ExtractDataFromCache()
		{
			IDeviceCache deviceCache = WizardState?.DeviceCache;
			if (deviceCache == null)
			{
				DeviceDataFromCacheList = null;
				return;
			}

			DeviceDataFromCacheList = new List<DeviceDataFromCache>(deviceCache.Devices.Count);

			// The selected ids are sorted so that BinarySearch below can test membership in
			// logarithmic time per device.
			List<IdDto> deviceIdsForSelectedDevices = deviceCache.Devices.SelectedDevices.Select(x => x.DeviceId).ToList();
			deviceIdsForSelectedDevices.Sort();

			foreach (DeviceViewModel device in deviceCache.Devices)
			{
				if (!device.Device.Id.HasValue)
				{
					Log.Error("Device id is null, {0}", device.MacAddress);
				}
				else
				{
					// Devices without an id are only logged and left out, so they can never be
					// matched.
					bool isSelected = deviceIdsForSelectedDevices.BinarySearch(device.DeviceId) >= 0;

					DeviceAccessStatus accessStatus;
					// Precedence: a device not in Custom API mode or without user management
					// support is NotSupported even when it is also unreachable or in maintenance.
					if (device.Device.ApiMode != ApiModeDto.Custom || !invalidDeviceService.SupportsUserManagement(device))
					{
						accessStatus = DeviceAccessStatus.NotSupported;
					}
					else if (device.Device.NetworkStatus != NetworkStatus.Accessible)
					{
						accessStatus = DeviceAccessStatus.NotAccessible;
					}
					else if (device.Device.MaintenanceStatus == MaintenanceStatus.LinkDown)
					{
						accessStatus = DeviceAccessStatus.OngoingMaintenance;
					}
					else
					{
						accessStatus = DeviceAccessStatus.Accessible;
					}

					DeviceDataFromCache deviceDataFromCache = GetDeviceDataFromCache(device, accessStatus, isSelected);
					// The subclass may return null to leave a device out of every index.
					if (deviceDataFromCache != null)
					{
						DeviceDataFromCacheList.Add(deviceDataFromCache);
					}
				}
			}
		}

		/// <summary>
		/// Marks every row whose matched device, identified by server id and device id, appears in
		/// more than one row. Example: sorted ids A, A, A, B, C, C give doublets A and C, and all
		/// five rows matched to A or C get CsvDoublet.
		/// </summary>
		private static void UpdateForMultipleLinesInCsvFileForSameDevice(List<DeviceActData> deviceActDataList)
		{
			if (deviceActDataList == null)
			{
				Log.Error("Mismatch in parameters in call to identify multiple lines in CSV for the same device");
				return;
			}

			// Loop to find double lines in csv file.
			List<IdDto> csvDoublets = deviceActDataList.Where(x => x.DeviceActionData?.DeviceDataFromCache != null).Select(x => new IdDto(x.DeviceActionData.DeviceDataFromCache.ServerId, x.DeviceActionData.DeviceDataFromCache.Id)).ToList();
			csvDoublets.Sort();
			List<IdDto> doublets = new List<IdDto>();
			for (int i = 0; i + 1 < csvDoublets.Count; i++)
			{
				// On a match, the inner loop skips the whole run of equal ids so each duplicated
				// id is added once; doublets therefore stays sorted, as the BinarySearch below
				// requires.
				if (csvDoublets[i] == csvDoublets[i + 1])
				{
					doublets.Add(csvDoublets[i]);
					int index = i + 2;
					while (index < csvDoublets.Count && csvDoublets[i] == csvDoublets[index])
					{
						index++;
					}

					i = index - 1; // Will be incremented, so it will next try index.
				}
			}

			foreach (DeviceActData deviceActData in deviceActDataList)
			{
				if (deviceActData?.DeviceActionData?.DeviceDataFromCache?.Id != null)
				{
					IdDto id = new IdDto(deviceActData.DeviceActionData.DeviceDataFromCache.ServerId, deviceActData.DeviceActionData.DeviceDataFromCache.Id);

					if (doublets.BinarySearch(id) >= 0)
					{
						// This overwrites any earlier reason for the row, even a found match.
						deviceActData.NoActionReason = NoActionReason.CsvDoublet;
					}
				}
			}
		}
	}

	/// <summary>
	/// Groups devices by key, with a second dictionary holding only the selected devices, so a
	/// lookup can be limited to the selection without filtering.
	/// </summary>
	internal class DeviceDataFromCacheListGeneric<T>
	{
		private readonly Dictionary<T, List<DeviceDataFromCache>> allDevices;
		private readonly Dictionary<T, List<DeviceDataFromCache>> selectedDevices;

		public DeviceDataFromCacheListGeneric()
		{ 
			allDevices = new Dictionary<T, List<DeviceDataFromCache>>(); 
			selectedDevices = new Dictionary<T, List<DeviceDataFromCache>>(); 
		}

		/// <summary>
		/// Duplicate keys are expected: each device is appended to the key's list, and a list
		/// longer than one is how callers detect inventory doublets.
		/// </summary>
		public void Add(T key, DeviceDataFromCache element, bool selected)
		{
			if (!allDevices.ContainsKey(key))
			{
				allDevices[key] = new List<DeviceDataFromCache>();
			}

			allDevices[key].Add(element);

			if (selected)
			{
				if (!selectedDevices.ContainsKey(key))
				{
					selectedDevices[key] = new List<DeviceDataFromCache>();
				}

				selectedDevices[key].Add(element);
			}
		}
		
		/// <summary>
		/// A missing key yields a new empty list; a present key returns the stored list itself, not
		/// a copy.
		/// </summary>
		public List<DeviceDataFromCache> GetList(T key, bool selectedOnly)
		{
			var dictionary = selectedOnly ? selectedDevices : allDevices;
			if (!dictionary.ContainsKey(key))
			{
				return new List<DeviceDataFromCache>();
			}

			return dictionary[key];
		}
	}
}
