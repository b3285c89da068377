/*
 * Drives the storage step of the camera setup wizard: it mirrors the disks reported by the storage
 * service into two lists, a plain one and one interleaved with separators for display, and assigns
 * a recording disk to each camera. Initiate subscribes to disk changes and starts loading, and
 * OnDisksChanged rebuilds both lists on the UI thread, keeping network shares ahead of local disks
 * and giving queued cameras a default storage. NavigatedTo and NavigatedFrom hook and unhook the
 * per-storage handlers and fill or clear each storage's cameras from the wizard state. Retention
 * edits are written to the selected cameras, and the most common retention in a selection is read
 * back.
 */
using Client.Discovery;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Themes;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Storage
{
	internal class StoragesViewModel : CameraConfigurePluginBase
	{
		/// <summary>
		/// Cameras that InitiateCamera received while Storages was still empty;
		/// SetDefaultStorageOnCameras drains them under the same lock once loading has finished.
		/// </summary>
		private readonly IList<IConfigureDiscoveredCamera> camerasWaitingForStorage = new List<IConfigureDiscoveredCamera>();
		private readonly IStorageService storageService;
		private readonly IDispatcherService dispatcherService;
		private readonly IViewService viewService;
		private readonly Func<IAddNetworkDiskDialogViewModel> networkShareViewModelProvider;
		/// <summary>
		/// Cameras already recording on the server, counted per root path to fill each storage's
		/// NumberInstalledCameras.
		/// </summary>
		private IEnumerable<CameraRecordingStorageInfoDto> alreadyInstalledCameras;
		/// <summary>
		/// True between NavigatedTo and NavigatedFrom; AddDisk hooks handlers on a new storage only
		/// while this is set, because NavigatedTo hooks the storages that exist when it runs.
		/// </summary>
		private bool isNavigated;
		/// <summary>
		/// Set while this class rewrites SelectedCameras itself, so
		/// SelectedCamerasOnCollectionChanged ignores those changes instead of recomputing
		/// retention and clearing other selections.
		/// </summary>
		private bool ignoreSelectionEvent;
		/// <summary>
		/// Set while SetStorageVisibility changes IsHidden, so StorageOnPropertyChanged does not
		/// treat a bulk show or hide as a user action.
		/// </summary>
		private bool ignorePropertyEvent;
		/// <summary>
		/// Server the disks are loaded for; any storage whose ServerId differs makes UpdateStorages
		/// rebuild the list from scratch.
		/// </summary>
		private ServerId serverId;

		public StoragesViewModel(
			IStorageService storageService, 
			IDispatcherService dispatcherService, 
			IViewService viewService,
			Func<IAddNetworkDiskDialogViewModel> networkShareViewModelProvider)
		{
			this.storageService = storageService;
			this.dispatcherService = dispatcherService;
			this.viewService = viewService;
			this.networkShareViewModelProvider = networkShareViewModelProvider;
			Storages = new List<StorageViewModel>();
			StoragesWithSeparators = new ObservableCollection<IViewModelBase>();
			AddNetworkShareCommand = new RelayCommand(AddNetworkShare);
		}

		public override ImageSource TitleImageSource
		{
			get { return ThemeImageConstants.StorageSettings; }
		}

		public override string Title
		{
			get { return Properties.Resources.StoragesViewModel_Title; }
		}

		public override CameraConfigurePluginOrder Order
		{
			get { return CameraConfigurePluginOrder.Storage; }
		}

		public IList<StorageViewModel> Storages
		{
			get { return Get<IList<StorageViewModel>>("Storages"); }
			set { Set(value, "Storages"); }
		}

		public ObservableCollection<IViewModelBase> StoragesWithSeparators
		{
			get { return Get<ObservableCollection<IViewModelBase>>("StoragesWithSeparators"); }
			set { Set(value, "StoragesWithSeparators"); }
		}

		public string Filter
		{
			get { return Get<string>("Filter"); }
			set
			{
				// Each storage receives the filter text and applies it to its own contents.
				Set(value, "Filter");
				foreach (var storage in Storages)
				{
					storage.SearchFilter = value;
				}
			}
		}

		public ICommand AddNetworkShareCommand { get; set; }

		public bool IsShowingOsDisks
		{
			get { return Get<bool>("IsShowingOsDisks"); }
			set
			{
				// Every change shows or hides all OS drives through SetStorageVisibility.
				Set(value, "IsShowingOsDisks");
				ShowOSDrives(value);
			}
		}

		public bool IsShowingHiddenDisks
		{
			get { return Get<bool>("IsShowingHiddenDisks"); }
			set
			{
				Set(value, "IsShowingHiddenDisks");
				// Only checking the box acts, revealing the hidden non-OS drives; unchecking
				// leaves them visible.
				if(value)
				{
					ShowHiddenNonOsDrives(value);
				}
			}
		}

		public bool IsShowingHiddenDisksEnabled
		{
			get { return Get<bool>("IsShowingHiddenDisksEnabled"); }
			set { Set(value, "IsShowingHiddenDisksEnabled"); }
		}

		public bool IsLoadingDisks
		{
			get { return Get<bool>("IsLoadingDisks"); }
			set { Set(value, "IsLoadingDisks"); }
		}

		public string StatusLoadingDisks
		{
			get { return Get<string>("StatusLoadingDisks"); }
			set { Set(value, "StatusLoadingDisks"); }
		}

		public bool RetentionIsEnabled
		{
			get { return Get<bool>("RetentionIsEnabled"); }
			set { Set(value, "RetentionIsEnabled"); }
		}

		public bool IsUnlimitedRetention
		{
			get { return Get<bool>("IsUnlimitedRetention"); }
			set
			{
				// Checking writes the Unlimited text to the selected cameras of every storage;
				// unchecking writes back the current RetentionTimeString instead.
				var newValue = Properties.Resources.RecordingStorageSettings_Unlimited;

				if (!value)
				{
					newValue = RetentionTimeString;
				}
				
				foreach (var storage in Storages)
				{
					storage.SetRetentionTimeOnSelectedCameras(newValue);
				}

				Set(value, "IsUnlimitedRetention");
			}
		}

		public string RetentionTimeString
		{
			get { return Get<string>("RetentionTimeString"); }
			set
			{
				// The value goes to the selected cameras, and Unlimited is cleared with Set rather
				// than the property so its setter does not write to the cameras a second time.
				foreach (var storage in Storages)
				{
					storage.SetRetentionTimeOnSelectedCameras(value);
				}

				Set(false, "IsUnlimitedRetention");
				Set(value, "RetentionTimeString");
			}
		}

		public ICommand LoadDisksCommand
		{
			get { return Get<ICommand>("LoadDisksCommand"); }
			set { Set(value, "LoadDisksCommand"); }
		}

		public override void NavigatedTo(SetupWizardState state)
		{
			isNavigated = true;
			ignoreSelectionEvent = false;
			ignorePropertyEvent = false;

			foreach (var storage in Storages)
			{
				storage.ChangeStorage += OnChangeStorage;
				storage.PropertyChanged += StorageOnPropertyChanged;
				storage.SelectedCameras.CollectionChanged += SelectedCamerasOnCollectionChanged;

				// A storage that still holds cameras keeps them; only empty ones are filled with
				// the state's cameras whose RecordingDisk is a DriveInfoData with the same root
				// path.
				if (storage.Cameras.Any())
				{
					continue;
				}

				foreach (var camera in state.CamerasToConfigure.Where(c => (c.RecordingDisk as DriveInfoData)?.RootPath == storage.DriveInfoData.RootPath))
				{
					storage.Cameras.Add(camera);
				}
			}
		}

		public override void NavigatedFrom(SetupWizardState state)
		{
			isNavigated = false;

			foreach (var storage in Storages)
			{
				storage.ChangeStorage -= OnChangeStorage;
				storage.PropertyChanged -= StorageOnPropertyChanged;
				storage.SelectedCameras.CollectionChanged -= SelectedCamerasOnCollectionChanged;
				// Cameras are dropped on leaving so that the next NavigatedTo refills them from
				// the state.
				storage.Cameras.Clear();
			}
		}

		public override void InitiateCamera(IConfigureDiscoveredCamera camera)
		{
			// With no storages loaded yet the camera is queued; otherwise it gets a default
			// storage at once.
			if (!Storages.Any())
			{
				lock (camerasWaitingForStorage)
				{
					camerasWaitingForStorage.Add(camera);	
				}
			}
			else
			{
				SetDefaultStorage(camera);
			}
		}

		public override void Initiate(SetupWizardState state)
		{
			storageService.DisksChanged += OnDisksChanged;
			alreadyInstalledCameras = state.AlreadyInstalledCameras;
			serverId = state.ServerId;

			// A load is started only when none is running; its result arrives through
			// DisksChanged.
			if (!storageService.IsLoadingStorages)
			{
				storageService.InitializeDisksAsync(state.ServerId, CancellationToken.None).FailOnFaulted();
			}
		}

		public override void Uninitiate(SetupWizardState state)
		{
			storageService.DisksChanged -= OnDisksChanged;

			// Unlike NavigatedFrom, the storages keep their cameras here.
			foreach (var storage in Storages)
			{
				storage.ChangeStorage -= OnChangeStorage;
				storage.PropertyChanged -= StorageOnPropertyChanged;
				storage.SelectedCameras.CollectionChanged -= SelectedCamerasOnCollectionChanged;
			}
		}

		private void AddDisk(DriveInfoData disk)
		{
			var storage = new StorageViewModel(disk);

			//Separate disk list in to network shares and non-network shares
			if (disk.DriveType == DriveType.Network)
			{
				// Network shares go in front of the first non-network disk, so they stay together
				// at the top. Example: with [share A, local C, local D], a new share B lands at
				// index 1, giving [A, B, C, D]; with no local disk, FirstOrDefault gives null,
				// IndexOf gives -1 and the share goes to index 0.
				var indexNetworkDisks = Storages.IndexOf(Storages.FirstOrDefault(s => s.DriveInfoData.DriveType != DriveType.Network));
				if (indexNetworkDisks == -1)
				{
					indexNetworkDisks = 0;
				}

				Storages.Insert(indexNetworkDisks, storage);

				indexNetworkDisks = StoragesWithSeparators.IndexOf(StoragesWithSeparators.OfType<StorageViewModel>().FirstOrDefault(s => s.DriveInfoData.DriveType != DriveType.Network));
				if (indexNetworkDisks == -1)
				{
					indexNetworkDisks = 0;
				}

				// Inserting the separator and then the storage at the same index leaves the
				// storage directly followed by its separator; the first entry of an empty list
				// gets none.
				if (StoragesWithSeparators.Any())
				{
					StoragesWithSeparators.Insert(indexNetworkDisks, new SeparatorViewModel());
				}
				StoragesWithSeparators.Insert(indexNetworkDisks, storage);
			}
			else
			{
				Storages.Add(storage);
				// Local disks are appended, with a separator in front unless the list is empty.
				if (StoragesWithSeparators.Any())
				{
					StoragesWithSeparators.Add(new SeparatorViewModel());
				}

				StoragesWithSeparators.Add(storage);
			}

			// Before navigation NavigatedTo does the hooking, so hooking here as well would
			// subscribe twice.
			if (!isNavigated)
			{
				return;
			}

			storage.ChangeStorage += OnChangeStorage;
			storage.PropertyChanged += StorageOnPropertyChanged;
			storage.SelectedCameras.CollectionChanged += SelectedCamerasOnCollectionChanged;
		}

		private void RemoveStorage(StorageViewModel storage)
		{
			Storages.Remove(storage);
			// The storage goes together with the separator in front of it; if it was the first
			// entry, the separator that followed it has moved to the same index and is removed
			// instead. Example: removing S2 from [S1, sep, S2] removes index 2, then index 1,
			// leaving [S1].
			var index = StoragesWithSeparators.IndexOf(storage);
			StoragesWithSeparators.RemoveAt(index);
			if (index != 0)
			{
				StoragesWithSeparators.RemoveAt(index - 1);
			}
			else if (StoragesWithSeparators.Count > index && StoragesWithSeparators[index] is SeparatorViewModel)
			{
				StoragesWithSeparators.RemoveAt(index);
			}
		}

		private void SetDefaultStorage(IConfigureDiscoveredCamera camera)
		{
			// Candidates are available drives sorted by NumberOfCameras ascending, so within each
			// rule below the least loaded drive wins. The rules are tried in order: the default
			// disk with enough space, any non-OS disk with enough space, any non-OS disk, then any
			// available disk.
			var potentialStorages = Storages.Where(s => s.DriveInfoData.IsAvailable).OrderBy(s => s.NumberOfCameras);
			
            var storage = potentialStorages.FirstOrDefault(s => s.IsDefaultDisk && !s.DriveInfoData.IsAccountSizeBelowMinimum && !s.IsAvailableSizeBelowMinimum)
                ?? potentialStorages.FirstOrDefault(s => !s.DriveInfoData.IsOSDrive && !s.DriveInfoData.IsAccountSizeBelowMinimum && !s.IsAvailableSizeBelowMinimum)
                ?? potentialStorages.FirstOrDefault(s => !s.DriveInfoData.IsOSDrive)
                ?? potentialStorages.FirstOrDefault();

            // With no available drive the camera keeps its current RecordingDisk and joins no
            // storage.
            if (storage == null)
            {
                return;
            }
			
			//If two cameras are initiated in rapid succession, SetRecordingDisk can't keep up, so we factor that in here
			camera.RecordingDisk = storage.DriveInfoData;
			storage.Cameras.Add(camera);
		}

		private void AddNetworkShare()
		{
			var networkShareViewModel = networkShareViewModelProvider();
			var success = viewService.ShowDialog<AddNetworkDiskDialog>(this, networkShareViewModel);

			// ShowDialog returns a nullable bool; both false and null are treated as cancel.
			if(success != true)
			{
				return;
			}
			
			var networkDrive = networkShareViewModel.DriveInfoData;

			if (networkDrive == null)
			{
				Log.Warn("Null returned from add network share.");
				return;
			}

			if (IsAlreadyAdded(networkDrive))
			{
				Log.Info("Network share {0} already added to ACS.", networkDrive.Name);
                viewService.ShowMessageBox(this, Properties.Resources.RecordingStorageSettings_DiskAlreadyAdded, Properties.Resources.RecordingStorageSettings_Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
			}

			// Storages is not changed here; entries are only added by UpdateStorages when the
			// service raises DisksChanged.
			storageService.AddNetworkDisk(networkDrive);
		}

		private bool IsAlreadyAdded(DriveInfoData networkDrive)
		{
			// Trailing slashes and backslashes are stripped before comparing, so "\\srv\share\"
			// and "\\srv\share" count as one share; the comparison is case-sensitive.
			return Storages.Any(d => d.DriveInfoData.Name.TrimEnd('\\', '/') == networkDrive.Name.TrimEnd('\\', '/'));
		}

		private void SetStorageVisibility(StorageViewModel storage, bool isVisible)
		{
			// With the flag set, StorageOnPropertyChanged skips this change, so a bulk show does
			// not uncheck IsShowingHiddenDisks; the separator pass runs here instead.
			ignorePropertyEvent = true;
			storage.IsHidden = !isVisible;

			UpdateSeperatorVisibility();

			ignorePropertyEvent = false;

			// The hidden-disks checkbox is enabled only while some non-OS drive is hidden.
			IsShowingHiddenDisksEnabled = Storages.Any(s => s.IsHidden && !s.DriveInfoData.IsOSDrive);
		}

		private void UpdateSeperatorVisibility()
		{
			//If two StorageViewModels are visible in a row, we only want one of the separators between them to be visible.
			//Since we end up with up to two separators between every visible Storage, we go through and determine which one to hide
			IList<SeparatorViewModel> separators = new List<SeparatorViewModel>();
			// The walk keeps the last storage that decides spacing in previousStorage and collects
			// the separators seen after it; separators after a hidden previous storage are hidden
			// at once.
			StorageViewModel previousStorage = null;
			foreach (var storageOrSeparator in StoragesWithSeparators)
			{
				var separator = storageOrSeparator as SeparatorViewModel;
				var currentStorage = storageOrSeparator as StorageViewModel;

				if (separator != null)
				{
					if (previousStorage?.IsHidden == true)
					{
						separator.IsHidden = true;
					}
					else
					{
						separators.Add(separator);
					}
				}
				else if (currentStorage != null)
				{
					// The first storage met becomes previousStorage whether visible or not.
					if (previousStorage == null)
					{
						// We haven't come across a visible storage yet
						previousStorage = currentStorage;
						continue;
					}

					//Our first storage to be visible
					if (!previousStorage.IsHidden && !currentStorage.IsHidden)
					{
						//If we have two storages in a row that are visibile, let only the first separator be visible when it appears between them
						if (separators.Any())
						{
							// A visible previous storage followed by a hidden one matches neither
							// branch, so previousStorage stays put and separators keep piling up.
							// Example: [A, sep1, B hidden, sep2, C] with A and C visible collects
							// sep1 and sep2, then at C shows sep1 and hides sep2.
							separators.First().IsHidden = false;
							foreach (var hiddenSeparator in separators.Skip(1))
							{
								hiddenSeparator.IsHidden = true;
							}
						}

						previousStorage = currentStorage;
						separators.Clear();
					}
					else if (previousStorage.IsHidden)
					{
						//If the previousStorage wasn't visible, all separators should be hidden
						foreach (var separatorToHide in separators)
						{
							separatorToHide.IsHidden = true;
						}

						previousStorage = currentStorage;
						separators.Clear();
					}
				}
			}

			//Hide all of the separators coming after our last storage
			foreach (var separatorToHide in separators)
			{
				separatorToHide.IsHidden = true;
			}
		}

		private void UpdateRetentionTimeFromTheSelectedCameras(IList<IConfigureDiscoveredCamera> cameras)
		{
			// Counts the selected cameras per retention string and takes the most common one; for
			// example "30", "30", "Unlimited" gives "30".
			IDictionary<string, int> retentionTimesCount = new Dictionary<string, int>();
			string mostUsedRetentionTime = null;

			if (cameras != null)
			{
				foreach (var camera in cameras)
				{
					if (retentionTimesCount.ContainsKey(camera.RetentionTimeString))
					{
						retentionTimesCount[camera.RetentionTimeString]++;
					}
					else
					{
						retentionTimesCount.Add(camera.RetentionTimeString, 1);
					}
				}
				// An empty list yields a default pair whose Key is null, which falls through to
				// the no-retention branch.
				mostUsedRetentionTime = retentionTimesCount.OrderByDescending(p => p.Value).FirstOrDefault().Key;
			}


			if (!string.IsNullOrWhiteSpace(mostUsedRetentionTime))
			{
				//Find out if the storage is unlimited or not.
				var parsedValue = 0;
				// A string that parses as an integer is a concrete retention time and is copied
				// into RetentionTimeString; anything else, such as the Unlimited text, counts as
				// unlimited. Set is used instead of the setters so reading values back does not
				// rewrite them onto the cameras.
				if (Int32.TryParse(mostUsedRetentionTime, out parsedValue))
				{
					Set(mostUsedRetentionTime, "RetentionTimeString");
					Set(false, "IsUnlimitedRetention");
				}
				else
				{
					Set(true, "IsUnlimitedRetention");
				}

				RetentionIsEnabled = true;
			}
			else
			{
				// With no retention in the selection, retention stays enabled only if some storage
				// has a selection.
				RetentionIsEnabled = Storages.Any(storage => storage.SelectedCameras.Any());

				//If we have no camera selected select Unlimited, by default.
				if (RetentionIsEnabled)
				{
					Set(true, "IsUnlimitedRetention");
				}
			}
		}
		private void StorageOnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Only IsHidden changes made outside SetStorageVisibility are handled.
			if (args.PropertyName != "IsHidden" || ignorePropertyEvent)
			{
				return;
			}

			var storage = sender as StorageViewModel;
			if (storage == null)
			{
				return;
			}

			//If a storage is hidden we always need to uncheck this box.
			if (storage.IsHidden)
			{
				// Unchecking here hides nothing, since the setter only acts when the value is
				// true.
				IsShowingHiddenDisks = false;
			}
			UpdateSeperatorVisibility();

			IsShowingHiddenDisksEnabled = Storages.Any(s => s.IsHidden && !s.DriveInfoData.IsOSDrive);
		}

		private void OnChangeStorage(object sender, StorageChangedEventArgs args)
		{
			var oldStorage = sender as StorageViewModel;
			if (oldStorage == null)
			{
				return;
			}

			// The target storage is found by comparing DriveInfoData with ==; without a match
			// nothing moves.
			var newStorage = Storages.FirstOrDefault(s => s.DriveInfoData == args.DriveInfoData);
			if (newStorage == null)
			{
				return;
			}

			// Selections are cleared and rebuilt with the flag set so the selection handler stays
			// quiet while cameras move; afterwards the moved cameras are the new storage's
			// selection.
			ignoreSelectionEvent = true;
			newStorage.SelectedCameras.Clear();
			oldStorage.SelectedCameras.Clear();

			foreach (var camera in args.Cameras)
			{
				oldStorage.Cameras.Remove(camera);

				newStorage.Cameras.Add(camera);
				newStorage.SelectedCameras.Add(camera);

				//If we change storage WHILE configuring the cameras, we need to update the cameras here, since it won't save in the state until we press OK.
				camera.RecordingDisk = args.DriveInfoData;
			}

			ignoreSelectionEvent = false;
		}

		private void SelectedCamerasOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			if (ignoreSelectionEvent)
			{
				return;
			}

			// A sender of any other collection type becomes null and is treated as an empty
			// selection; retention is recomputed before the early return, so clearing a selection
			// updates it too.
			var selectedCameras = sender as ObservableCollection<object>;

			UpdateRetentionTimeFromTheSelectedCameras(selectedCameras?.Cast<IConfigureDiscoveredCamera>().ToList());
			
			if (selectedCameras == null || !selectedCameras.Any())
			{
				return;
			}

			// Selecting cameras on one storage clears the selection of every storage whose disk
			// differs from the first selected camera's RecordingDisk, so only one storage holds a
			// selection.
			var recordingDisk = selectedCameras.Cast<ConfigureDiscoveredCamera>().First().RecordingDisk;

			ignoreSelectionEvent = true;
			foreach (var storage in Storages.Where(s => s.DriveInfoData != recordingDisk && s.SelectedCameras.Any()))
			{
				storage.SelectedCameras.Clear();
			}
			ignoreSelectionEvent = false;
		}

		private void OnDisksChanged(object sender, EventArgs eventArgs)
		{
			// All list changes are dispatched to the UI thread.
			dispatcherService.DispatchOnUIThread(
					() =>
					{
						IsLoadingDisks = storageService.IsLoadingStorages;
						// Only disks of at least 32 GiB (32 × 1024³ bytes) are kept.
						var changedDisks = storageService.Disks
                            .Where(d => (d.Size / 1024 / 1024 / 1024) >= 32)
                            .ToArray();

						// An update without any such disk leaves the current storages untouched,
						// including ones no longer reported.
						if (!changedDisks.Any())
						{
							return;
						}

						UpdateStorages(changedDisks);

						// Going through the property setter reapplies OS-drive visibility.
						IsShowingOsDisks = ShallShowOsDrives();
						// Queued cameras are assigned only after loading has finished, so a
						// partial disk list does not pick their default.
						if (Storages.Any() && !IsLoadingDisks)
						{
							SetDefaultStorageOnCameras();
						}
					});
		}

		private void SetDefaultStorageOnCameras()
		{
			// Take lock to avoid race condition while waiting camera is set to default storage is set while a server discovery is finished
			lock (camerasWaitingForStorage)
			{
				foreach (var c in camerasWaitingForStorage)
				{
					SetDefaultStorage(c);
				}

				camerasWaitingForStorage.Clear();
			}
		}

		private void UpdateStorages(IReadOnlyList<DriveInfoData> changedDisks)
		{
			// A storage from another server means the server changed, so everything is cleared and
			// the new server's disks are added from scratch.
			if(ThereAreStoragesFromAnotherServer())
			{
				ClearStorages();
			}

			// Added and removed disks are matched by root path, so a reported disk that keeps its
			// root path keeps its existing StorageViewModel.
			foreach (var storageToRemove in GetRemovedDisks(changedDisks))
			{
				RemoveStorage(storageToRemove);
			}

			foreach (var disk in GetAddedDisks(changedDisks))
			{
				AddDisk(disk);
			}

			// Counts are refreshed on all storages, not just new ones.
			UpdateStoragesWithNumberOfInstalledCameras();
		}

		private bool ShallShowOsDrives()
		{
			// OS drives are shown when one of them already holds cameras or when no non-OS drive
			// exists; otherwise they are hidden.
			var osDrives = Storages.Where(s => s.DriveInfoData.IsOSDrive).ToArray();
			if (osDrives.Any(d => d.Cameras.Any()))
			{
				return true;
			}

			var nonOsDrives = Storages.Where(
				s => !s.DriveInfoData.IsOSDrive).ToArray();

			return !nonOsDrives.Any();
		}

		private bool ThereAreStoragesFromAnotherServer()
		{
			return Storages.Any(s => s.DriveInfoData.ServerId != serverId);
		}

		private IEnumerable<DriveInfoData> GetAddedDisks(IEnumerable<DriveInfoData> changedDisks)
		{
			return changedDisks.Where(d => !Storages.Contains(s => s.DriveInfoData.RootPath == d.RootPath));
		} 

		private List<StorageViewModel> GetRemovedDisks(IReadOnlyList<DriveInfoData> changedDisks)
		{
			return Storages.Where(s => !changedDisks.Contains(d => d.RootPath == s.DriveInfoData.RootPath)).ToList();
		}

		private void ClearStorages()
		{
			foreach (var storage in Storages)
			{
				// Handlers are detached before the storages are dropped so they stop calling back
				// into this view model.
				storage.ChangeStorage -= OnChangeStorage;
				storage.PropertyChanged -= StorageOnPropertyChanged;
				storage.SelectedCameras.CollectionChanged -= SelectedCamerasOnCollectionChanged;
				storage.Cameras.Clear();
			}

			StoragesWithSeparators.Clear();
			Storages.Clear();
		}

		private void UpdateStoragesWithNumberOfInstalledCameras()
		{
			foreach (var storage in Storages)
			{
				// Counts the already installed cameras whose DriveRootPath equals this storage's
				// root path.
				storage.NumberInstalledCameras = alreadyInstalledCameras.Count(c => c.DriveRootPath == storage.DriveInfoData.RootPath);
			}
		}

		private void ShowOSDrives(bool showOsDrive)
		{
			foreach (var storage in Storages.Where(s => s.DriveInfoData.IsOSDrive))
			{
				SetStorageVisibility(storage, showOsDrive);
			}
		}

		private void ShowHiddenNonOsDrives(bool showHiddenDrives)
		{
			// Only called with true, from IsShowingHiddenDisks, so it reveals every hidden non-OS
			// drive.
			foreach (var storage in Storages.Where(s => !s.DriveInfoData.IsOSDrive && s.IsHidden))
			{
				SetStorageVisibility(storage, showHiddenDrives);
			}
		}
	}
}
