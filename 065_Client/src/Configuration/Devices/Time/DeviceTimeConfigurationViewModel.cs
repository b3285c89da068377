/*
 * Drives time-synchronization (NTP) settings for the devices selected on one chosen server.
 * OnLoaded attaches the collection and server-selection handlers and subscribes the device
 * collection, OnLoadedAsync then loads Windows time service details, peer hostnames and the alarm
 * message, and OnUnloaded undoes that wiring. Each selection change merges the selected devices'
 * NTP settings into one DeviceTimeSettings, leaving a field null where the devices differ, and
 * keeps a clone for change detection. Applying turns the edited settings back into one DTO per
 * device, falls back to each device's own value where a merged field is null, then refreshes the
 * devices and rebuilds the merged settings.
 */
using System;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.Extensions.System;
using Client.Common;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerSettings;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.DateAndTime.Ntp;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.Time
{
	public class DeviceTimeConfigurationViewModel : DeviceConfigurationItemBase
	{
		private readonly IDispatcherService dispatcherService;

		private readonly ITimeConfigurationFacade timeConfigurationFacade;

		private readonly IProgressService progressService;

		private readonly IServerInformationService serverInformationService;

		/// <summary>
		/// Clone taken whenever the merged settings are rebuilt; HasUnsavedChanges and ApplyCommand
		/// compare it with DeviceTimeSettings through object.Equals, so change detection depends on
		/// DeviceTimeSettings' own Equals.
		/// </summary>
		private DeviceTimeSettings originalDeviceTimeSettings;

		/// <summary>
		/// Builds a new list on every get; the nullable element type matches SelectedNtpSource,
		/// which is null when the selected devices use different source types.
		/// </summary>
		public IReadOnlyList<NtpSourceType?> NtpSources
		{
			get
			{
				return new List<NtpSourceType?>
				{
					NtpSourceType.Static,
					NtpSourceType.DHCP
				};
			}
		}

		public override ProductionStatus ProductionStatus
		{
			get
			{
				return ProductionStatus.Live;
			}
		}

		public override string HelpTopic
		{
			get
			{
				return "time-synchronization";
			}
		}

		public override string AutomationId
		{
			get
			{
				return "time_synchronization_config_item";
			}
		}

		public override string TelemetryName
		{
			get
			{
				return UserInteractionTelemetryResources.TimeSynchronization;
			}
		}

		public override string Title
		{
			get
			{
				return Resources.DeviceTimeConfiguration_Title;
			}
		}

		public override string ToolTip
		{
			get
			{
				return Resources.DeviceTimeConfiguration_TitleTooltip;
			}
		}

		public override ConfigureItemId NavigationId
		{
			get
			{
				return ConfigureItemId.DeviceTime;
			}
		}

		public override bool HasUnsavedChanges
		{
			get
			{
				// Reports no changes while saving or when nothing editable is selected, because
				// ApplySettingsAsync rebuilds both settings objects partway through a save.
				if (!IsSaving && DeviceTimeSettings != null)
				{
					return !object.Equals(originalDeviceTimeSettings, DeviceTimeSettings);
				}
				return false;
			}
		}

		public string AlarmMaxDifferenceMessage
		{
			get
			{
				return Get<string>("AlarmMaxDifferenceMessage");
			}
			set
			{
				Set(value, "AlarmMaxDifferenceMessage");
			}
		}

		public DeviceTimeSettings DeviceTimeSettings
		{
			get
			{
				return Get<DeviceTimeSettings>("DeviceTimeSettings");
			}
			set
			{
				Set(value, "DeviceTimeSettings");
			}
		}

		public ObservableCollection<string> UsedHostnames
		{
			get
			{
				return Get<ObservableCollection<string>>("UsedHostnames");
			}
			set
			{
				Set(value, "UsedHostnames");
			}
		}

		public ObservableCollection<DeviceTimeViewModel> SelectedDevices
		{
			get
			{
				return Get<ObservableCollection<DeviceTimeViewModel>>("SelectedDevices");
			}
			set
			{
				Set(value, "SelectedDevices");
			}
		}

		public DeviceTimeConcurrentObservableCollection Devices
		{
			get
			{
				return Get<DeviceTimeConcurrentObservableCollection>("Devices");
			}
			set
			{
				Set(value, "Devices");
			}
		}

		public bool CanModifySettings
		{
			get
			{
				return Get<bool>("CanModifySettings");
			}
			set
			{
				Set(value, "CanModifySettings");
			}
		}

		public bool IsSaving
		{
			get
			{
				return Get<bool>("IsSaving");
			}
			set
			{
				Set(value, "IsSaving");
			}
		}

		public bool IsWindowsTimeServiceRunning
		{
			get
			{
				return Get<bool>("IsWindowsTimeServiceRunning");
			}
			set
			{
				Set(value, "IsWindowsTimeServiceRunning");
			}
		}

		public string WindowsTimeServiceNtpServers
		{
			get
			{
				return Get<string>("WindowsTimeServiceNtpServers");
			}
			set
			{
				Set(value, "WindowsTimeServiceNtpServers");
			}
		}

		public bool ShowManualTimeZone
		{
			get
			{
				return Get<bool>("ShowManualTimeZone");
			}
			set
			{
				Set(value, "ShowManualTimeZone");
			}
		}

		public bool IsMultiConfiguration
		{
			get
			{
				return Get<bool>("IsMultiConfiguration");
			}
			set
			{
				Set(value, "IsMultiConfiguration");
			}
		}

		public IConfigServerSelectionControlViewModel ServerSelectionViewModel
		{
			get
			{
				return Get<IConfigServerSelectionControlViewModel>("ServerSelectionViewModel");
			}
			set
			{
				Set(value, "ServerSelectionViewModel");
			}
		}

		/// <summary>
		/// devicesProvider is called once, for the server selected at construction; later server
		/// switches retarget the same collection through its SelectedServerId.
		/// </summary>
		public DeviceTimeConfigurationViewModel(Func<ServerId, DeviceTimeConcurrentObservableCollection> devicesProvider, IDispatcherService dispatcherService, ITimeConfigurationFacade timeConfigurationFacade, IProgressService progressService, IServerInformationService serverInformationService, IConfigServerSelectionControlViewModel serverSelectionControlViewModel, IViewService viewService)
			: base(viewService)
		{
			this.dispatcherService = dispatcherService;
			this.timeConfigurationFacade = timeConfigurationFacade;
			this.progressService = progressService;
			this.serverInformationService = serverInformationService;
			ServerSelectionViewModel = serverSelectionControlViewModel;
			// ServerSelectionViewModel must already be assigned here because its SelectedServerId
			// picks the device collection.
			Devices = devicesProvider(ServerSelectionViewModel.SelectedServerId);
			UsedHostnames = new ObservableCollection<string>();
			SelectedDevices = new ObservableCollection<DeviceTimeViewModel>();
			CanModifySettings = false;
			IsSaving = false;
			IsWindowsTimeServiceRunning = true;
			WindowsTimeServiceNtpServers = null;
			// The server selector and the device collection both use HasAccess to filter by
			// permission.
			ServerSelectionViewModel.HasPermission = (TotalUserPermissionsDto permissionsDto) => HasAccess(permissionsDto);
			Devices.CheckPermissions = (TotalUserPermissionsDto permissionsDto) => HasAccess(permissionsDto);
			// Apply is allowed only when not saving, settings exist, they differ from the snapshot
			// and IsValid passes.
			ApplyCommand = new AsyncCommand(() => ApplyDeviceNtpSettingsAsync(), () => !IsSaving && !object.Equals(originalDeviceTimeSettings, DeviceTimeSettings) && DeviceTimeSettings != null && DeviceTimeSettings.IsValid());
		}

		public override bool HasAccess(TotalUserPermissionsDto permissions)
		{
			// Only the CanManageSystem permission grants access.
			return permissions.CanManageSystem;
		}

		public override void OnLoaded()
		{
			// Selection is cleared before OnDevicesSelected is attached, so this clear triggers no
			// rebuild; CanModifySettings is reset directly instead.
			base.OnLoaded();
			SelectedDevices.Clear();
			IsMultiConfiguration = false;
			CanModifySettings = false;
			Devices.CollectionChanged += DevicesOnCollectionChanged;
			SelectedDevices.CollectionChanged += OnDevicesSelected;
			ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
			// Subscribing after the CollectionChanged handler is attached lets items the
			// collection adds from now on reach DevicesOnCollectionChanged and feed UsedHostnames.
			Devices.Subscribe();
		}

		public override async Task OnLoadedAsync()
		{
			// The three loads run one after another; each catches its own non-fatal errors, so a
			// failing server call does not stop the later ones.
			await base.OnLoadedAsync();
			await UpdateWindowsTimeServiceInformationAsync(ServerSelectionViewModel.SelectedServerId);
			await AddWindowsTimeServicePeerHostnamesAsync();
			await UpdateToggleAlarmsMessageAsync(ServerSelectionViewModel.SelectedServerId);
		}

		public override void OnUnloaded()
		{
			// Mirrors OnLoaded; UsedHostnames is emptied so the next load starts its hostname list
			// afresh.
			base.OnUnloaded();
			SelectedDevices.Clear();
			IsMultiConfiguration = false;
			Devices.CollectionChanged -= DevicesOnCollectionChanged;
			SelectedDevices.CollectionChanged -= OnDevicesSelected;
			ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
			UsedHostnames.Clear();
			Devices.Unsubscribe();
		}

		private async Task UpdateToggleAlarmsMessageAsync(ServerId serverId)
		{
			try
			{
				// GetValueOrDefault turns a missing value into the type's default before
				// ToDescription formats it, with "-" passed as its second argument.
				AlarmMaxDifferenceMessage = string.Format(CultureInfo.CurrentCulture, Resources.DeviceTimeConfiguration_EnableAlarms, global::Client.Common.UI.TimeSpanExtension.ToDescription((await timeConfigurationFacade.GetAlarmMaxDifferenceAsync(serverId, CancellationToken.None)).GetValueOrDefault(), "-"));
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				// At this point AlarmMaxDifferenceMessage still holds its previous text, which is
				// what the log line records.
				Log.Warn(FormattableStringFactory.Create("Failed to retrieve value for {0}: {1}", AlarmMaxDifferenceMessage, ex));
				// On failure the message is shown with "-" in place of the duration.
				AlarmMaxDifferenceMessage = string.Format(CultureInfo.CurrentCulture, Resources.DeviceTimeConfiguration_EnableAlarms, "-");
			}
		}

		private async Task AddWindowsTimeServicePeerHostnamesAsync()
		{
			// Gathers NTP peer names from every known server, not only the selected one; the try
			// sits inside the loop so one failing server does not skip the rest.
			foreach (ServerId item in serverInformationService.GetAllServerIds())
			{
				try
				{
					AddHostnames((await timeConfigurationFacade.GetWindowsTimeServiceSettingsAsync(item, CancellationToken.None)).NtpPeers.Select((WindowsTimeServiceNtpPeerDto x) => x.Server));
				}
				catch (Exception ex) when (ex.IsNotFatal())
				{
					Log.Warn(FormattableStringFactory.Create("Unable to get windows time settings. {0}", ex));
				}
			}
		}

		private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
		{
			// Both updates are started without awaiting; CrashOnFaulted observes their tasks while
			// the device collection is resubscribed below.
			UpdateWindowsTimeServiceInformationAsync(e.SelectedServerId).CrashOnFaulted();
			UpdateToggleAlarmsMessageAsync(e.SelectedServerId).CrashOnFaulted();
			// Unsubscribe, retarget, Subscribe: the collection switches to the new server's
			// devices in this order.
			Devices.Unsubscribe();
			Devices.SelectedServerId = ServerSelectionViewModel.SelectedServerId;
			Devices.Subscribe();
			// After the clear, only the new server's peers are re-added below; device hostnames
			// return through DevicesOnCollectionChanged as the resubscribed collection fills.
			UsedHostnames.Clear();
			((Task)dispatcherService.DispatchOnUIThreadAsync<Task>(async () =>
			{
				// The fetch runs through DispatchOnUIThreadAsync; non-fatal errors are logged and
				// swallowed, leaving UsedHostnames holding only device hostnames.
				try
				{
					AddHostnames((await timeConfigurationFacade.GetWindowsTimeServiceSettingsAsync(e.SelectedServerId, CancellationToken.None)).NtpPeers.Select((WindowsTimeServiceNtpPeerDto x) => x.Server));
				}
				catch (Exception ex) when (ex.IsNotFatal())
				{
					Log.Warn(FormattableStringFactory.Create("Unable to get windows time settings. {0}", ex));
				}
			})).CrashOnFaulted();
		}

		private async Task UpdateWindowsTimeServiceInformationAsync(ServerId serverId)
		{
			// Cleared before the fetch so the previous server's servers are not shown while the
			// call is pending.
			WindowsTimeServiceNtpServers = null;
			WindowsTimeServiceDto windowsTimeServiceDto = null;
			try
			{
				windowsTimeServiceDto = await timeConfigurationFacade.GetWindowsTimeServiceSettingsAsync(serverId, CancellationToken.None);
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn(FormattableStringFactory.Create("Unable to get windows time settings. {0}", ex));
			}
			// A failed fetch counts as not running and shows the Not_Applicable text; otherwise
			// peers "a" and "b" display as "a, b".
			IsWindowsTimeServiceRunning = windowsTimeServiceDto?.IsRunning ?? false;
			WindowsTimeServiceNtpServers = ((windowsTimeServiceDto != null) ? string.Join(", ", windowsTimeServiceDto.NtpPeers.Select((WindowsTimeServiceNtpPeerDto x) => x.Server)) : Resources.Not_Applicable);
		}

		private async Task ApplyDeviceNtpSettingsAsync()
		{
			// DTOs are built before the progress dialog opens, so they reflect the settings as
			// they were when Apply was invoked.
			IReadOnlyList<DeviceNtpSettingsDto> dtoList = GetDeviceUpdates();
			await progressService.ShowProgressAsync(this, async delegate(IProgressViewModel model, CancellationToken ct)
			{
				model.Title = Resources.DeviceTimeConfiguration_Title;
				model.Message = Resources.DeviceTimeConfiguration_ApplyMessage;
				// Any exception thrown while applying is reported with this one error message.
				model.AddErrorMessage<Exception>(Resources.DeviceTimeConfiguration_ApplyErrorMessage);
				await ApplySettingsAsync(dtoList, ct);
			});
		}

		private async Task ApplySettingsAsync(IReadOnlyList<DeviceNtpSettingsDto> dtoList, CancellationToken ct)
		{
			// IsSaving true disables ApplyCommand and makes HasUnsavedChanges false for the whole
			// operation.
			IsSaving = true;
			try
			{
				try
				{
					await timeConfigurationFacade.SetDeviceNtpSettingsAsync(dtoList, ct);
				}
				finally
				{
					// The inner finally refreshes the affected devices and rebuilds the merged
					// settings even when the facade call throws, so the view reloads device state
					// after a failed apply too.
					await Devices.UpdateAsync(dtoList.Select((DeviceNtpSettingsDto device) => new DeviceId(device.DeviceId.Id, (ServerId)device.ServerId)).ToList());
					UpdateDeviceTimeSettingsFromSelection();
				}
			}
			finally
			{
				// The outer finally clears IsSaving even if the refresh itself throws.
				IsSaving = false;
			}
		}

		private IReadOnlyList<DeviceNtpSettingsDto> GetDeviceUpdates()
		{
			List<DeviceNtpSettingsDto> deviceUpdates = new List<DeviceNtpSettingsDto>();
			// Devices with HasError are skipped here just as they are when the merged settings are
			// built.
			foreach (DeviceTimeViewModel item in SelectedDevices.Where((DeviceTimeViewModel x) => !x.HasError))
			{
				Guid serverId = item.NtpSettings.ServerId;
				// A null IsNtpEnabled means the selection was mixed, so each device keeps its own
				// enabled flag.
				bool isEnabled = DeviceTimeSettings.IsNtpEnabled ?? item.NtpSettings.IsEnabled;
				NtpSourceDto source;
				switch (DeviceTimeSettings.SelectedNtpSource)
				{
				case NtpSourceType.Static:
					source = new NtpManualSourceDto(GetStaticServers(item));
					break;
				case NtpSourceType.DHCP:
					source = new NtpDhcpSourceDto();
					break;
				// No source chosen (mixed selection): each device keeps its source type, but a
				// static source is rebuilt from the edited server fields.
				default:
					if (item.NtpSettings.NtpSource is NtpManualSourceDto)
					{
						source = new NtpManualSourceDto(GetStaticServers(item));
					}
					else
					{
						source = item.NtpSettings.NtpSource;
					}
					break;
				}
				bool? optOutAutomaticTimeZone = null;
				// Only Full and Minimal API-mode devices take the edited opt-out value, which may
				// be null; every other device is sent true.
				if (item.ApiMode == ApiModeDto.Full || item.ApiMode == ApiModeDto.Minimal)
				{
					optOutAutomaticTimeZone = DeviceTimeSettings.IsOptOutAutomaticTimeZoneEnabled;
				}
				else
				{
					optOutAutomaticTimeZone = true;
				}
				bool? isTimeSyncWarningsEnabled = DeviceTimeSettings.IsTimeSyncWarningsEnabled;
				// The two flags record whether the source's first and second manual entries are
				// NtpAcsServerDto.
				DeviceNtpSettingsDto deviceNtpSettingsDto = new DeviceNtpSettingsDto(serverId, new IdDto(serverId, item.Device.Id.Value), isTimeSyncWarningsEnabled, isEnabled, null, null, source, item.NtpSettings.SupportsMultipleServers, UseServerAsNtp(source, isPrimary: true), UseServerAsNtp(source, isPrimary: false), optOutAutomaticTimeZone);
				deviceUpdates.Add(deviceNtpSettingsDto);
			}
			return deviceUpdates;
		}

		private IReadOnlyList<NtpServerDto> GetStaticServers(DeviceTimeViewModel deviceTimeViewModel)
		{
			// Builds the static server list: primary first, secondary only after a primary was
			// found.
			List<NtpServerDto> servers = new List<NtpServerDto>();
			NtpServerDto primaryServer = TryGetStaticNtpServer(deviceTimeViewModel, isPrimary: true);
			if (primaryServer != null)
			{
				servers.Add(primaryServer);
				bool? supportsMultipleServers = deviceTimeViewModel.NtpSettings.SupportsMultipleServers;
				// Equivalent to supportsMultipleServers == true; a device reporting null or false
				// gets at most one server.
				if (supportsMultipleServers.HasValue && supportsMultipleServers == true)
				{
					NtpServerDto secondaryServer = TryGetStaticNtpServer(deviceTimeViewModel, isPrimary: false);
					if (secondaryServer != null)
					{
						servers.Add(secondaryServer);
					}
				}
			}
			return servers;
		}

		private NtpServerDto TryGetStaticNtpServer(DeviceTimeViewModel deviceTimeViewModel, bool isPrimary)
		{
			// Resolution order: mixed-secondary guard, then hostname source, then typed text, then
			// the device's existing server.
			string ntpServer = (isPrimary ? DeviceTimeSettings.PrimaryNtpServer : DeviceTimeSettings.SecondaryNtpServer);
			NtpHostnameSource? hostnameSource = (isPrimary ? DeviceTimeSettings.PrimaryNtpHostnameSource : DeviceTimeSettings.SecondaryNtpHostnameSource);
			// With UseSecondaryNtp mixed, a device that has no secondary server is not given one.
			if (!DeviceTimeSettings.UseSecondaryNtp.HasValue && !isPrimary && deviceTimeViewModel.SecondaryNtpServer == null)
			{
				return null;
			}
			if (hostnameSource.HasValue)
			{
				switch (hostnameSource)
				{
				// Manual falls through to use the typed server text below.
				case NtpHostnameSource.Manual:
					break;
				case NtpHostnameSource.None:
					return null;
				case NtpHostnameSource.CameraStation:
					return new NtpAcsServerDto(null);
				default:
					return null;
				}
			}
			// Only null text, meaning the devices disagreed, falls back to the device's own manual
			// server at that position (Skip 0 for primary, Skip 1 for secondary); an empty string
			// does not.
			if (ntpServer == null)
			{
				if (deviceTimeViewModel.NtpSettings.NtpSource is NtpManualSourceDto ntpManualSourceDto && ntpManualSourceDto.ManualServers.Skip(isPrimary ? 0 : 1).FirstOrDefault() != null)
				{
					return ntpManualSourceDto.ManualServers.Skip(isPrimary ? 0 : 1).FirstOrDefault();
				}
				return null;
			}
			return new NtpManualServerDto(ntpServer);
		}

		private static bool UseServerAsNtp(NtpSourceDto ntpSource, bool isPrimary)
		{
			// A non-manual source, a null server list or a missing entry at that position all give
			// false.
			NtpServerDto server = (ntpSource as NtpManualSourceDto)?.ManualServers?.Skip(isPrimary ? 0 : 1).FirstOrDefault();
			return server is NtpAcsServerDto;
		}

		private void OnDevicesSelected(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateDeviceTimeSettingsFromSelection();
		}

		private void UpdateDeviceTimeSettingsFromSelection()
		{
			// IsMultiConfiguration counts every selected device, including ones with HasError.
			IsMultiConfiguration = SelectedDevices.Count > 1;
			IReadOnlyList<DeviceNtpSettingsDto> readOnlyList = (from x in SelectedDevices
				where !x.HasError
				select x.NtpSettings).ToList();
			CanModifySettings = readOnlyList.Any();
			// If every selected device has an error, there is nothing to edit and the settings are
			// cleared.
			if (!CanModifySettings)
			{
				DeviceTimeSettings = null;
				return;
			}
			DeviceTimeSettings deviceTimeSettings = new DeviceTimeSettings
			{
				IsTimeSyncWarningsEnabled = GetIsTimeSyncWarningsEnabled(readOnlyList),
				IsOptOutAutomaticTimeZoneEnabled = GetIsOptInAutomaticTimeZoneEnabled(readOnlyList),
				IsNtpEnabled = GetIsNtpEnabled(readOnlyList),
				SupportsMultipleServers = readOnlyList.Any((DeviceNtpSettingsDto x) => x?.SupportsMultipleServers == true),
				SelectedNtpSource = GetSelectedNtpSource(readOnlyList),
				PrimaryNtpHostnameSource = GetNtpHostnameSource(readOnlyList, 0),
				PrimaryNtpServer = GetNtpServer(readOnlyList, 0),
				SecondaryNtpHostnameSource = GetNtpHostnameSource(readOnlyList, 1),
				SecondaryNtpServer = GetNtpServer(readOnlyList, 1),
				UseSecondaryNtp = GetUseSecondary(readOnlyList, 1)
			};
			// The snapshot is cloned before assignment so edits made through the view leave it
			// unchanged.
			originalDeviceTimeSettings = deviceTimeSettings.Clone();
			DeviceTimeSettings = deviceTimeSettings;
			// Considers all selected devices, matching the API-mode rule GetDeviceUpdates uses for
			// the opt-out value.
			ShowManualTimeZone = SelectedDevices.Any((DeviceTimeViewModel d) => d.ApiMode == ApiModeDto.Full || d.ApiMode == ApiModeDto.Minimal);
			NotifyAllPropertiesChanged();
		}

		private static bool? GetIsTimeSyncWarningsEnabled(IReadOnlyList<DeviceNtpSettingsDto> ntpSettings)
		{
			// Each merge helper takes OnlyOrDefault over the entries that differ in one property,
			// so the result is that property's value or null.
			return ntpSettings.Distinct((DeviceNtpSettingsDto a, DeviceNtpSettingsDto b) => a.IsTimeSyncWarningsEnabled == b.IsTimeSyncWarningsEnabled).OnlyOrDefault()?.IsTimeSyncWarningsEnabled;
		}

		private static bool? GetIsOptInAutomaticTimeZoneEnabled(IReadOnlyList<DeviceNtpSettingsDto> ntpSettings)
		{
			return ntpSettings.Distinct((DeviceNtpSettingsDto a, DeviceNtpSettingsDto b) => a.OptOutAutomaticTimeZone == b.OptOutAutomaticTimeZone).OnlyOrDefault()?.OptOutAutomaticTimeZone;
		}

		private static bool? GetIsNtpEnabled(IReadOnlyList<DeviceNtpSettingsDto> ntpSettings)
		{
			return ntpSettings.Distinct((DeviceNtpSettingsDto a, DeviceNtpSettingsDto b) => a.IsEnabled == b.IsEnabled).OnlyOrDefault()?.IsEnabled;
		}

		private static NtpSourceType? GetSelectedNtpSource(IReadOnlyList<DeviceNtpSettingsDto> ntpSettings)
		{
			// Devices are grouped by source runtime type; if OnlyOrDefault yields no single entry,
			// or its source is neither DHCP nor manual, the result is null.
			switch (ntpSettings.Distinct((DeviceNtpSettingsDto a, DeviceNtpSettingsDto b) => a.NtpSource?.GetType() == b.NtpSource?.GetType()).OnlyOrDefault()?.NtpSource)
			{
			case NtpDhcpSourceDto _:
				return NtpSourceType.DHCP;
			case NtpManualSourceDto _:
				return NtpSourceType.Static;
			default:
				return null;
			}
		}

		private static bool? GetUseSecondary(IReadOnlyList<DeviceNtpSettingsDto> ntpSettings, int skip)
		{
			// For the secondary position (skip 1) only devices supporting multiple servers count;
			// each manual source contributes the type of its entry at that position, or null if
			// there is none.
			IReadOnlyList<Type> list = (from x in GetManualSources(ntpSettings.Where((DeviceNtpSettingsDto n) => skip == 0 || (n.SupportsMultipleServers ?? false)).ToList())
				select x?.ManualServers.Skip(skip).FirstOrDefault()?.GetType()).Distinct().ToList();
			if (!list.Any())
			{
				return null;
			}
			// E.g. {NtpManualServerDto} gives true, {null} gives false, {NtpManualServerDto, null}
			// gives null; with no manual sources the list is empty and the result is null.
			if (list.All((Type x) => x == typeof(NtpAcsServerDto) || x == typeof(NtpManualServerDto)))
			{
				return true;
			}
			if (list.All((Type x) => x == null))
			{
				return false;
			}
			return null;
		}

		private static NtpHostnameSource? GetNtpHostnameSource(IReadOnlyList<DeviceNtpSettingsDto> ntpSettings, int skip)
		{
			// Same collection as GetUseSecondary but with null types removed, so only devices that
			// have a server at that position affect the result.
			IReadOnlyList<Type> source = (from x in GetManualSources(ntpSettings.Where((DeviceNtpSettingsDto n) => skip == 0 || (n.SupportsMultipleServers ?? false)).ToList())
				select x?.ManualServers.Skip(skip).FirstOrDefault()?.GetType()).Distinct().Where((Type x) => x != null)
				.ToList();
			if (!source.Any())
			{
				return null;
			}
			return ToCheckedState(source);
		}

		private static IEnumerable<NtpManualSourceDto> GetManualSources(IReadOnlyList<DeviceNtpSettingsDto> ntpSettings)
		{
			// Keeps only entries whose source is manual; null entries fail the type test and are
			// dropped.
			return from x in ntpSettings.Where((DeviceNtpSettingsDto x) => x?.NtpSource is NtpManualSourceDto)
				select x.NtpSource as NtpManualSourceDto;
		}

		/// <summary>
		/// Maps a single server type to its hostname source, e.g. {NtpAcsServerDto} gives
		/// CameraStation.
		/// </summary>
		private static NtpHostnameSource? ToCheckedState(IReadOnlyList<Type> distinctManualSources)
		{
			Type type = distinctManualSources.OnlyOrDefault();
			if (type == typeof(NtpAcsServerDto))
			{
				return NtpHostnameSource.CameraStation;
			}
			if (type == typeof(NtpManualServerDto))
			{
				return NtpHostnameSource.Manual;
			}
			if (type == null && distinctManualSources.Count == 1)
			{
				return NtpHostnameSource.None;
			}
			return null;
		}

		private static string GetNtpServer(IReadOnlyList<DeviceNtpSettingsDto> ntpSettings, int skip)
		{
			// Collects the host names of manual-type servers at the given position from devices
			// with manual sources.
			IEnumerable<string> source = from x in GetManualSources(ntpSettings.Where((DeviceNtpSettingsDto n) => skip == 0 || (n.SupportsMultipleServers ?? false)).ToList())
				where x.ManualServers.Skip(skip).FirstOrDefault() is NtpManualServerDto
				select x into x
				select x.ManualServers.Skip(skip).FirstOrDefault()?.HostName;
			// No such server gives string.Empty rather than null, so TryGetStaticNtpServer uses
			// the empty text instead of falling back to the device's server.
			if (!source.Any())
			{
				return string.Empty;
			}
			// E.g. names "a" and "a" reduce to "a"; names "a" and "b" leave two distinct values,
			// and the result is whatever OnlyOrDefault returns for them.
			return source.Distinct().OnlyOrDefault();
		}

		private void DevicesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only added items are handled; hostnames of removed devices stay in UsedHostnames
			// until the next clear.
			if (e.NewItems != null)
			{
				dispatcherService.DispatchOnUIThreadAsync(delegate
				{
					foreach (DeviceTimeViewModel newItem in e.NewItems)
					{
						AddHostnames(newItem.NtpServers);
					}
				}).CrashOnFaulted();
			}
		}

		private void AddHostnames(IEnumerable<string> hostNames)
		{
			// Skips null or empty names and names already present (case-sensitive default string
			// equality), keeping first-seen order.
			foreach (string hostName in hostNames)
			{
				if (!string.IsNullOrEmpty(hostName) && !UsedHostnames.Contains(hostName))
				{
					UsedHostnames.Add(hostName);
				}
			}
		}
	}
}
