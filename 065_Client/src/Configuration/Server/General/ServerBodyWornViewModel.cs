/*
 * Loads, shows and saves two per-server settings for corrupt body worn recordings: the storage
 * location (a disk root plus a directory) and the retention time in days. Loading fetches the
 * accessible disks first and then the stored settings, filling both the editable properties and
 * the Saved* copies that mirror what the server holds. Each command compares an editable value
 * with its Saved* copy and, when they differ, starts an unawaited save with its own cancellation
 * source. The Saved* copies are updated only after the server accepts a save. ViewIsRendering
 * blocks both commands while loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerSettings;

namespace Client.Configuration.Server.General
{
    /// <summary>
    /// Viewmodel class that controls the body worn corrupt recording settings view.
    /// </summary>
    public class ServerBodyWornViewModel : ViewModelBase
    {
        /// <summary>
        /// Wait in milliseconds before a retention time save is sent, so one second.
        /// </summary>
        private const int ApplyRetentionTimeDelay = 1000;
        private readonly IBodyWornCorruptRecordingSettingsFacade bodyWornCorruptRecordingSettingsFacade;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;
        /// <summary>
        /// Set on load and put into both save DTOs, so saves go to the server that was loaded last.
        /// </summary>
        private ServerId selectedServerId;
        /// <summary>
        /// Storage and retention saves each have their own source, so renewing one leaves the other
        /// running.
        /// </summary>
        private CancellationTokenSource applyStorageLocationCts;
        private CancellationTokenSource applyRetentionTimeCts;
        /// <summary>
        /// True only inside LoadBodyWornCorruptRecordingSettingsAsync; both save commands return
        /// early while it is set.
        /// </summary>
        private bool ViewIsRendering { get; set; }

        // Used to track the storage location that is currently saved in the database.
        private BodyWornCorruptRecordingDiskDto SavedLocalDisk { get; set; }
        /// <summary>
        /// Compared with DirectoryName in StorageLocationHasChanged and used to build the old
        /// output path in TrySaveStorageLocationAsync.
        /// </summary>
        private string SavedDirectoryName { get; set; }
        /// <summary>
        /// Compared with RetentionTimeInDays in RetentionTimeHasChanged; updated only after a
        /// successful save.
        /// </summary>
        private uint SavedRetentionTimeInDays { get; set; }

        public ServerBodyWornViewModel(IBodyWornCorruptRecordingSettingsFacade bodyWornCorruptRecordingSettingsFacade, IDispatcherService dispatcherService, IViewService viewService)
        {
            this.bodyWornCorruptRecordingSettingsFacade = bodyWornCorruptRecordingSettingsFacade;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;

            // Both commands run synchronous wrappers that check for changes and then start the
            // async save without awaiting it.
            UpdateStorageLocationCommand = new RelayCommand(SaveStorageLocation);
            UpdateRetentionTimeCommand = new RelayCommand(SaveRetentionTime);
        }

        public ICommand UpdateStorageLocationCommand { get; }
        public ICommand UpdateRetentionTimeCommand { get; }

        public string WarningMessage { get; set; }
        /// <summary>
        /// Null means no warning; the value only reaches the view when OnPropertiesChanged is
        /// raised.
        /// </summary>
        public bool ShowWarning => WarningMessage != null;
        /// <summary>
        /// Recomputed by UpdateSaveButtonStatus, and forced to false while a storage location save
        /// runs.
        /// </summary>
        public bool IsSaveButtonEnabled { get; set; }
        /// <summary>
        /// Setting this neither notifies nor saves; the value is sent only when
        /// UpdateRetentionTimeCommand runs.
        /// </summary>
        public uint RetentionTimeInDays { get; set; }

        public IEnumerable<BodyWornCorruptRecordingDiskDto> LocalDisks { get; set; }

        public BodyWornCorruptRecordingDiskDto SelectedLocalDisk
        {
            get => Get<BodyWornCorruptRecordingDiskDto>();
            // Order matters: the warning and button state are recomputed from the new disk before
            // one notification is raised. A null value throws in UpdateWarningMessage, which reads
            // its properties.
            set
            {
                Set(value);
                UpdateWarningMessage();
                UpdateSaveButtonStatus();
                OnPropertiesChanged();
            }
        }

        /// <summary>
        /// The directory in which recordings will be stored.
        /// </summary>
        public string DirectoryName
        {
            get => Get<string>();
            // The warning is not recomputed here because it depends only on the selected disk.
            set
            {
                Set(value);
                UpdateSaveButtonStatus();
                OnPropertiesChanged();
            }
        }

        /// <summary>
        /// Load settings and retrieve local disks.
        /// </summary>
        public async Task LoadBodyWornCorruptRecordingSettingsAsync(ServerId serverId, CancellationToken ct)
        {
            ViewIsRendering = true;
            selectedServerId = serverId;

            // Disks must load first, because the stored location is matched against LocalDisks.
            await TryGetLocalDisksAsync(serverId, ct);
            await TryGetSettingsFromDatabaseAsync(serverId, ct);

            ViewIsRendering = false;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Unloading disposes both save sources.
            CancellationTokenHandler.DisposeCancellationTokenSource(ref applyStorageLocationCts);
            CancellationTokenHandler.DisposeCancellationTokenSource(ref applyRetentionTimeCts);
        }

        private async Task TryGetLocalDisksAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                LocalDisks = await bodyWornCorruptRecordingSettingsFacade.GetAccessibleLocalDisksAsync(serverId, ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // An empty list keeps the later lookup working; the stored location is then added
                // as a missing disk.
                LocalDisks = new List<BodyWornCorruptRecordingDiskDto>();
                Log.Warn($"Failed to fetch storages: {ex}");
            }
        }

        private async Task TryGetSettingsFromDatabaseAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                // Fetch the last used storage location from the database.
                var storageLocation = await bodyWornCorruptRecordingSettingsFacade.GetBodyWornCorruptRecordingStorageLocationAsync(serverId, ct);

                // Fetch the last used retention time from the database.
                var retentionTime = await bodyWornCorruptRecordingSettingsFacade.GetBodyWornCorruptRecordingRetentionTimeAsync(serverId, ct);

                // Select the disk that has the same root path as the last used storage location.
                var savedDisk = LocalDisks.FirstOrDefault(d => d.RootPath == storageLocation.DiskRootPath);
                // Disks match on exact root path; if several match, the first one wins.
                if (savedDisk != null)
                {
                    SelectedLocalDisk = savedDisk;
                    SavedLocalDisk = savedDisk;
                }
                else
                {
                    // Add and select a new disk with the root path from the database.
                    var missingDisk = new BodyWornCorruptRecordingDiskDto(storageLocation.DiskRootPath, false, false);
                    // Putting the stored disk at the front keeps it selectable even when the
                    // server does not list it.
                    LocalDisks = LocalDisks.Prepend(missingDisk);
                    SelectedLocalDisk = missingDisk;
                    SavedLocalDisk = missingDisk;
                }

                DirectoryName = storageLocation.RecordingDirectory;
                SavedDirectoryName = storageLocation.RecordingDirectory;
                RetentionTimeInDays = retentionTime.RetentionTimeInDays;
                SavedRetentionTimeInDays = retentionTime.RetentionTimeInDays;

                // Needed because the property setters above ran before the Saved* copies were set.
                // On a first load, SelectedLocalDisk is set while SavedLocalDisk is still null, so
                // the disk counts as changed. Only now do both sides match, and the button turns
                // off.
                UpdateSaveButtonStatus();
                OnPropertiesChanged();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to fetch body worn corrupt recording settings from database: {ex}");
            }
        }

        private void SaveStorageLocation()
        {
            // Nothing is saved during loading or when the disk and directory match the saved ones.
            if (ViewIsRendering || !StorageLocationHasChanged())
            {
                return;
            }

            CancellationTokenHandler.RenewCancellationTokenSource(ref applyStorageLocationCts);
            // Not awaited, so the command returns at once.
            TrySaveStorageLocationAsync(applyStorageLocationCts.Token).CrashOnFaulted();
        }

        private void SaveRetentionTime()
        {
            if (ViewIsRendering || !RetentionTimeHasChanged())
            {
                return;
            }

            CancellationTokenHandler.RenewCancellationTokenSource(ref applyRetentionTimeCts);
            TrySaveRetentionTimeAsync(applyRetentionTimeCts.Token).CrashOnFaulted();
        }

        private async Task TrySaveStorageLocationAsync(CancellationToken ct)
        {
            try
            {
                // Disabled during the save so the same location cannot be sent twice.
                IsSaveButtonEnabled = false;
                OnPropertiesChanged();
                ct.ThrowIfCancellationRequested();

                // The old path comes from the saved values, for example root "D:\" and directory
                // "Recordings" give "D:\Recordings". It is null if either value is missing, and
                // Directory.Exists then returns false, so no dialog is shown.
                var outputPath = SavedLocalDisk != null && SavedDirectoryName != null ? Path.Combine(SavedLocalDisk.RootPath, SavedDirectoryName) : null;
                if (Directory.Exists(outputPath) && Directory.EnumerateFileSystemEntries(outputPath).Any())
                {
                    await dispatcherService.DispatchOnUIThreadAsync(() =>
                    {
                        viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
                            Resources.ServerBodyWornViewModel_ChangeStorageLocationDialogText,
                            Resources.ServerBodyWornViewModel_ChangeStorageLocationDialogTitle,
                            MessageBoxButton.OK, MessageBoxImage.Information,
                            UserInteractionTelemetryResources.BodyWornCorruptRecordingStorageLocationChangedInfo);
                    });
                }

                // After the user has clicked OK in the dialog box or there are no files left to move, upload the new settings.
                await bodyWornCorruptRecordingSettingsFacade.SetBodyWornCorruptRecordingStorageLocationAsync(
                    new BodyWornCorruptRecordingStorageLocationDto(selectedServerId, SelectedLocalDisk.RootPath, DirectoryName), ct);

                // Saved copies change only after the server call succeeds, so after a failure the
                // edit still counts as unsaved.
                SavedLocalDisk = SelectedLocalDisk;
                SavedDirectoryName = DirectoryName;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // A cancellation is caught above and ends the save without a message; other errors
                // are logged and reported on the UI thread.
                Log.Warn($"Failed to save body worn corrupt recording storage path: {ex}");
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
                        Resources.ServerBodyWornViewModel_ChangeStorageLocationFailedDialogText,
                        Resources.ServerBodyWornViewModel_ChangeStorageLocationDialogTitle,
                        MessageBoxButton.OK, MessageBoxImage.Warning,
                        UserInteractionTelemetryResources.FailedToUpdateBodyWornCorruptRecordingStorageLocation);
                });
            }
            finally
            {
                // Runs after success, failure or cancellation. After a success the saved copies
                // match, so the button turns off. After a failure it turns back on.
                UpdateSaveButtonStatus();
                OnPropertiesChanged();
            }
        }

        private async Task TrySaveRetentionTimeAsync(CancellationToken ct)
        {
            try
            {
                // Delay to give the user the chance to continue typing.
                await Task.Delay(ApplyRetentionTimeDelay, ct);
                // A cancellation during or right after the delay ends the save through the empty
                // handler, and nothing is sent.
                ct.ThrowIfCancellationRequested();

                await bodyWornCorruptRecordingSettingsFacade.SetBodyWornCorruptRecordingRetentionTimeAsync(
                    new BodyWornCorruptRecordingRetentionTimeDto(selectedServerId, RetentionTimeInDays), ct);

                // Only reached after the server accepts the value.
                SavedRetentionTimeInDays = RetentionTimeInDays;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to save body worn corrupt recording retention time: {ex}");
                // SavedRetentionTimeInDays keeps its old value here, so invoking the command again
                // retries the same change.
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
                    Resources.ServerBodyWornViewModel_ChangeRetentionTimeFailedDialogText,
                    Resources.ServerBodyWornViewModel_ChangeRetentionTimeDialogTitle,
                    MessageBoxButton.OK, MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.FailedToUpdateBodyWornCorruptRecordingRetentionTime);
            }
            finally
            {
                // No button state to restore here; the finally only raises the notification.
                OnPropertiesChanged();
            }
        }

        private void UpdateWarningMessage()
        {
            // Accessibility is checked before free space, so a disk that fails both shows only the
            // not-accessible warning.
            if (!SelectedLocalDisk.HasOkStatus)
            {
                WarningMessage = Resources.ServerBodyWornViewModel_DiskNotAccessibleWarning;
                return;
            }

            if (!SelectedLocalDisk.HasEnoughFreeSpace)
            {
                WarningMessage = Resources.ServerBodyWornViewModel_LowFreeDiskSpaceWarning;
                return;
            }

            WarningMessage = null;
        }

        private void UpdateSaveButtonStatus()
        {
            // A blank or whitespace-only directory, such as "  ", keeps the button off even if the
            // disk changed.
            IsSaveButtonEnabled = !string.IsNullOrWhiteSpace(DirectoryName) && StorageLocationHasChanged();
        }

        private bool StorageLocationHasChanged()
        {
            // The comparison is culture-aware and case-sensitive, so "Rec" and "rec" count as a
            // change.
            var directoryHasChanged = !string.Equals(DirectoryName, SavedDirectoryName, StringComparison.CurrentCulture);
            if (directoryHasChanged)
            {
                return true;
            }
            // If the directory remains the same, check if the disk has changed.
            return !string.Equals(SelectedLocalDisk.RootPath, SavedLocalDisk?.RootPath, StringComparison.CurrentCulture);
        }

        private bool RetentionTimeHasChanged()
        {
            // Any difference counts, so typing back the saved number means nothing is sent.
            return RetentionTimeInDays != SavedRetentionTimeInDays;
        }
    }
}
