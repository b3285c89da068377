/*
 * Lets the user see and change the storage that the selected server uses for body-worn recordings.
 * Each load runs on OnLoaded and on every server change. It first loads the corrupt-recording
 * settings, then fetches the current body-worn storage and the server's local disk and NAS
 * storages, and builds the list: Automatic, then the current storage, then the rest. Picking an
 * entry enables the apply button only when it differs from the applied storage, and applying saves
 * it and updates the availability warning. Loading and saving share one cancellation source field,
 * which each run renews and OnUnloaded cancels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Server.General;
using Client.Configuration.Storage.Management.StorageIdentity;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;

namespace Client.Configuration.BodyWorn.Storage
{
	internal class BodyWornStorageSelectionViewModel : BodyWornConfigurationItemBase
	{
		/// <summary>
		/// Marks the automatic choice in storage DTO display names. The list shows
		/// Resources.Automatic in its place, so every comparison maps between the two.
		/// </summary>
		private const string AutomaticStorageSelection = "Automatic";		

		private readonly IStorageIdentityService storageIdentityService;
		private readonly IDispatcherService dispatcherService;
		private readonly IViewService viewService;

		/// <summary>
		/// Shared by UpdateValues and SaveDefaultStorageLocation.
		/// </summary>
		private CancellationTokenSource cts;

		public BodyWornStorageSelectionViewModel(
			IStorageIdentityService storageIdentityService,
			IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
			Func<Telvonex.ClientCommunication.Servers.ServerId, ServerBodyWornViewModel> serverBodyWornCorruptRecordingViewModelProvider,
			IDispatcherService dispatcherService,
			IViewService viewService) : base(viewService)
		{
			this.storageIdentityService = storageIdentityService;
			this.dispatcherService = dispatcherService;
			this.viewService = viewService;

			ServerSelectionViewModel = serverSelectionControlViewModel;
			ServerSelectionViewModel.HasPermission = HasAccess;

			// The corrupt-recording view model is created once, for the server selected at
			// construction. Later loads pass the current server id to it instead.
			ServerBodyWornViewModel = serverBodyWornCorruptRecordingViewModelProvider.Invoke(ServerSelectionViewModel.SelectedServerId);
			DefaultStorageApplyCommand = new RelayCommand(SaveDefaultStorageLocation);
		}

		public System.Windows.Input.ICommand DefaultStorageApplyCommand { get; }

		public override string HelpTopic => "body-worn-settings";
		public override string AutomationId => "body_worn_selection_config_item";
		public override string TelemetryName => Common.Telemetering.UserInteractionTelemetryResources.BodyWornSettings;

		public override string Title => Resources.Configuration_BodyWornPageTitle;
		public override string ToolTip => Resources.Configuration_BodyWorn_ToolTip;

		public ServerBodyWornViewModel ServerBodyWornViewModel { get; }
		public override ConfigureItemId NavigationId => ConfigureItemId.BodyWornRecordingStorage;

		public IConfigServerSelectionControlViewModel ServerSelectionViewModel { get => Get<IConfigServerSelectionControlViewModel>(); private set => Set(value); }
		public List<BodyWornStorageModel> Storages { get => Get<List<BodyWornStorageModel>>(); private set => Set(value); }
		public BodyWornStorageModel SelectedStorage
		{
			get => Get<BodyWornStorageModel>();
			// A null value is ignored, so the previous selection and the button and warning state
			// stay as they were. Every real pick recomputes them.
			set
			{
				if (value == null)
					return;
				Set(value);
				OnStorageSelectionChanged();
			}
		}

		public bool IsProcessingStorages { get => Get<bool>(); set => Set(value); }
		public bool ShowUnavailableDiskWarning { get => Get<bool>(); set => Set(value); }
		public bool IsSaveBodyWornRecordingsButtonEnabled { get => Get<bool>(); set => Set(value); }

		/// <summary>
		/// Display name of the storage saved on the server, in the same form as the list entries
		/// (localized for Automatic), so that selection changes can be compared against it.
		/// </summary>
		private string AppliedStorageDisplayName { get => Get<string>(); set => Set(value); }

		public override void OnLoaded()
		{
			ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
			// Subscribing before the first load means that a server switch during that load also
			// triggers a reload.
			UpdateValues();
		}

		public override void OnUnloaded()
		{
			CancellationTokenHandler.CancelRequest(ref cts);
			ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
		}

		private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
		{
			UpdateValues();
		}

		private void UpdateValues()
		{
			CancellationTokenHandler.RenewCancellationTokenSource(ref cts);
			UpdateValuesAsync(cts.Token)
				.CrashOnFaulted();
		}

		private async Task UpdateValuesAsync(CancellationToken ct)
		{
			// The two loads run strictly in sequence: storages are fetched only after the
			// corrupt-recording settings have finished.
			await ServerBodyWornViewModel.LoadBodyWornCorruptRecordingSettingsAsync(ServerSelectionViewModel.SelectedServerId, ct);
			await GetStoragesAsync(ct);
		}

		private async Task<List<BodyWornStorageModel>> GetPossibleBodyWornStoragesOnServerAsync(StorageIdentityDto defaultBodyWornStorageModel, CancellationToken ct)
		{
			// Only local disks and NAS storages can be chosen; any other storage kind is dropped
			// here.
			List<BodyWornStorageModel> typedStorages = (await storageIdentityService.GetAllAccessibleStoragesAsync(ServerSelectionViewModel.SelectedServerId, ct))
				.Where(s => s is LocalDiskIdentityDto || s is NasIdentityDto)
				.Select(s => new BodyWornStorageModel { DisplayName = s.DisplayName, StorageIdentityDto = s })
				.ToList();
			typedStorages = MergeStorageLists(defaultBodyWornStorageModel, typedStorages);
			return typedStorages;
		}

		private List<BodyWornStorageModel> MergeStorageLists(StorageIdentityDto defaultBodyWornStorageModel, List<BodyWornStorageModel> possibleStoragesOnServer)
		{
			// Matches by display name. If the current storage is among the server's storages, it
			// is removed so that CreateViewModelList can add it once, as its own entry. If it is
			// missing and is not Automatic, the warning flag is set. Example: current "D:" with
			// server storages C: and D: gives [C:] with no warning; current "E:" gives [C:, D:]
			// with the warning.
			BodyWornStorageModel selectedStorageOnServer = possibleStoragesOnServer.FirstOrDefault(storage => storage.DisplayName == defaultBodyWornStorageModel.DisplayName);

			ShowUnavailableDiskWarning = !possibleStoragesOnServer.Exists(s => s.DisplayName == defaultBodyWornStorageModel.DisplayName)
				&& !string.Equals(defaultBodyWornStorageModel.DisplayName, AutomaticStorageSelection, StringComparison.InvariantCulture);
			if (!ShowUnavailableDiskWarning)
				possibleStoragesOnServer.Remove(selectedStorageOnServer);

			return possibleStoragesOnServer;
		}

		private List<BodyWornStorageModel> CreateViewModelList(StorageIdentityDto bodyWornStorageIdentityDto, IList<BodyWornStorageModel> possibleStoragesOnServer)
		{
			// Automatic always comes first. Its DTO is a LocalDiskIdentityDto for the selected
			// server carrying the automatic name, and that DTO is what gets saved when the user
			// picks it.
			List<BodyWornStorageModel> storages = new()
			{
				new BodyWornStorageModel()
				{
					DisplayName = Resources.Automatic,
					StorageIdentityDto = new LocalDiskIdentityDto((Guid)ServerSelectionViewModel.SelectedServerId, AutomaticStorageSelection, AutomaticStorageSelection),
					IsStorageAvailable = true
				}
			};

			// The current storage is added as the second entry unless it is Automatic. It is
			// marked unavailable when MergeStorageLists has set the warning, so MergeStorageLists
			// must run before this method.
			if (!string.Equals(bodyWornStorageIdentityDto.DisplayName, AutomaticStorageSelection, StringComparison.InvariantCulture))
			{
				storages.Add(new BodyWornStorageModel()
				{
					DisplayName = bodyWornStorageIdentityDto.DisplayName,
					StorageIdentityDto = bodyWornStorageIdentityDto,
					IsStorageAvailable = !ShowUnavailableDiskWarning
				});
			}

			storages.AddRange(possibleStoragesOnServer.Select(storage => new BodyWornStorageModel()
			{
				DisplayName = storage.DisplayName,
				StorageIdentityDto = storage.StorageIdentityDto,
				IsStorageAvailable = true
			}));

			return storages;
		}

		private async Task GetStoragesAsync(CancellationToken ct)
		{
			// The apply button stays disabled while loading. The selection made below equals the
			// applied name, so OnStorageSelectionChanged keeps it off.
			IsProcessingStorages = true;
			IsSaveBodyWornRecordingsButtonEnabled = false;
			try
			{
				StorageIdentityDto defaultBodyWornRecordingStorageLocation = await storageIdentityService.GetBodyWornStorageAsync(ServerSelectionViewModel.SelectedServerId, ct);
				IList<BodyWornStorageModel> possibleStoragesOnServer = await GetPossibleBodyWornStoragesOnServerAsync(defaultBodyWornRecordingStorageLocation, ct);
				List<BodyWornStorageModel> viewModels = CreateViewModelList(defaultBodyWornRecordingStorageLocation, possibleStoragesOnServer);

				// Mapping the automatic name to its localized text makes it match the Automatic
				// entry's DisplayName in the lookup below.
				AppliedStorageDisplayName = string.Equals(defaultBodyWornRecordingStorageLocation.DisplayName, AutomaticStorageSelection, StringComparison.InvariantCulture) ?
					Resources.Automatic :
					defaultBodyWornRecordingStorageLocation.DisplayName;

				Storages = viewModels;
				// A matching entry exists here, because Automatic maps to the first entry and any
				// other current storage was added by CreateViewModelList. This setter also sets
				// the warning from that entry's availability.
				SelectedStorage = Storages.First(dn => dn.DisplayName == AppliedStorageDisplayName);
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn("Unable to fetch storages: {0}", ex);
			}
			finally
			{
				IsProcessingStorages = false;
			}
		}

		private async Task TrySaveDefaultStorageLocationAsync(CancellationToken ct)
		{
			try
			{
				IsSaveBodyWornRecordingsButtonEnabled = false;
				IsProcessingStorages = true;

				// Saves the selected entry's DTO. For Automatic, this is the LocalDiskIdentityDto
				// built in CreateViewModelList.
				await storageIdentityService.UpdateBodyWornStorageAsync(SelectedStorage.StorageIdentityDto, ct);

				// Assume the storage is available
				SelectedStorage.IsStorageAvailable = true;
				ShowUnavailableDiskWarning = false;
			}
			catch (OperationCanceledException)
			{ }
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn($"Saved body worn default recording storage path to an unavailable disk: {ex}");
				// The warning is dispatched to the UI thread and owned by the main window.
				await dispatcherService.DispatchOnUIThreadAsync(() => viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
					Resources.BodyWornStorageSelectionViewModel_SetDefaultRecordingStorageLocationText,
					Resources.ServerBodyWornViewModel_ChangeStorageLocationDialogTitle,
					System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning,
					Common.Telemetering.UserInteractionTelemetryResources.BodyWornDefaultRecordingStorageLocationChangedInfo));
				// Assume the storage is unavailable by default if any exceptions are caught
				SelectedStorage.IsStorageAvailable = false;
			}
			finally
			{
				// Runs after success, failure and cancellation alike: the selected entry becomes
				// the applied one, and the warning follows its availability. The apply button
				// stays off, because the selection now equals the applied name.
				AppliedStorageDisplayName = SelectedStorage.DisplayName;
				ShowUnavailableDiskWarning = !SelectedStorage.IsStorageAvailable;
				IsProcessingStorages = false;

				Log.Info($"New Body worn storage path set to {AppliedStorageDisplayName}");
			}
		}

		private void SaveDefaultStorageLocation()
		{
			CancellationTokenHandler.RenewCancellationTokenSource(ref cts);
			TrySaveDefaultStorageLocationAsync(cts.Token)
				.CrashOnFaulted();
		}

		/// <summary>
		/// Example: with D: applied, picking C: enables the button and picking D: again disables
		/// it. The warning follows the picked entry, so only an entry marked unavailable shows it.
		/// </summary>
		private void OnStorageSelectionChanged()
		{
			IsSaveBodyWornRecordingsButtonEnabled = SelectedStorage.DisplayName != AppliedStorageDisplayName;
			ShowUnavailableDiskWarning = !SelectedStorage.IsStorageAvailable;
		}
	}
}
