/*
 * Drives the quick configuration step of the add-devices wizard, where the user picks a recording
 * type, a retention period and a storage location for the new cameras. Each selection setter
 * stores its value for the view and also writes the choice into the injected camera configuration
 * user settings, so no choice is copied into the wizard state. ApplyWizardDataToPageAsync decides
 * whether the page is skipped. On forward navigation it also fills the recording type options,
 * restores the saved choices and loads the storage locations from the storage service once.
 */
namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.Quick
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using WindowsClientApi.Video.CameraInstallation;
    using Client.Properties;
    using Client.Discovery.Private.Storage;
    using RecordingType = WindowsClientApi.Video.CameraInstallation.RecordingType;


    internal class QuickConfigurationViewModel : WizardPageViewModelBase<WizardState>, IQuickConfigurationViewModel
    {
        #region Models

        /// <summary>
        /// Name of storages and available storage points.
        /// </summary>
        public IDictionary<string, DriveInfoData> Storages
        {
            get => Get<IDictionary<string, DriveInfoData>>();
            set => Set(value, nameof(Storages));
        }

        /// <summary>
        /// Recording type options.
        /// </summary>
        public IDictionary<string, RecordingType> RecordingTypes
        {
            get => Get<IDictionary<string, RecordingType>>();

            set => Set(value, nameof(RecordingTypes));
        }

        /// <summary>
        /// Selected storage index.
        /// </summary>
        public int SelectedStorageIndex
        {
            get => Get<int>();
            set
            {
                // The index is stored even when it is out of range, but only an index inside the
                // dictionary's entries is written to the settings. A -1 from an unmatched lookup
                // therefore leaves the saved storage untouched.
                Set(value, nameof(SelectedStorageIndex));
                if (value >= Storages.Count || value < 0)
                {
                    return;
                }

                // Positions follow the dictionary's enumeration. The Automatic entry maps to null,
                // so picking it sets the saved storage path to null.
                var storage = Storages.ElementAt(value);
                this.userSettings.Storage = storage.Value?.RootPath;
            }
        }

        /// <summary>
        /// Gets or sets the duration which cameras will store recordings locally.
        /// </summary>
        public TimeSpan KeepForDays
        {
            get => Get<TimeSpan>();
            set
            {
                Set(value, nameof(KeepForDays));

                // While unlimited retention is on, the saved value stays null whatever duration is
                // shown.
                if (UnlimitedKeepForDays)
                {
                    this.userSettings.KeepForDays = (TimeSpan?)null;
                }
                else
                {
                    this.userSettings.KeepForDays = KeepForDays;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether recordings are kept without a time limit.
        /// </summary>
        public bool UnlimitedKeepForDays
        {
            get => Get<bool>();
            set
            {
                Set(value, nameof(UnlimitedKeepForDays));

                // Only turning the flag on changes the settings. Turning it off leaves the saved
                // value null until KeepForDays is set again, which then writes the shown duration.
                if (value)
                {
                    this.userSettings.KeepForDays = (TimeSpan?)null;
                }
            }
        }

        /// <summary>
        /// Selected RecordingType index.
        /// </summary>
        public int SelectedRecordingTypeIndex
        {
            get => Get<int>();
            set
            {
                Set(value, nameof(SelectedRecordingTypeIndex));

                // Same range rule as SelectedStorageIndex: an out-of-range index, such as -1, is
                // stored but the saved recording type is left as it is.
                if (value >= RecordingTypes.Count || value < 0)
                {
                    return;
                }

                var recordingType = RecordingTypes.ElementAt(value);
                this.userSettings.RecordingType = recordingType.Value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the storage combobox is loading.
        /// </summary>
        public bool IsLoadingStorages
        {
            get => Get<bool>();
            set => Set(value, nameof(IsLoadingStorages));
        }

        public bool IsSitesignerTextShown
        {
            get => Get<bool>();
            set => Set(value, nameof(IsSitesignerTextShown));
        }


        public bool IsVmdMultiConfigurationTextShown
        {
            get => Get<bool>();
            set => Set(value, nameof(IsVmdMultiConfigurationTextShown));
        }

        #endregion

        public override string Title
        {
            get => Resources.QuickConfigurationViewModel_Title;
        }

        public override bool CanNavigateToNext
        {
            get
            {
                // Next stays disabled while storages load and whenever the base Validate check
                // fails.
                return !IsLoadingStorages && Validate();
            }
        }

        public override WizardNextButtonText NextButtonText
        {
            get { return WizardNextButtonText.Install; }
        }

        private readonly IStorageService storageService;
        private readonly IDefaultCameraConfigurationUserSettings userSettings;

        public QuickConfigurationViewModel(IStorageService storageService, IDefaultCameraConfigurationUserSettings userSettings)
        {
            this.storageService = storageService;
            this.userSettings = userSettings;
            this.RecordingTypes = new Dictionary<string, RecordingType>();
            // Storages starts with only the Automatic entry, mapped to null.
            // ApplyWizardDataToPageAsync treats this single-entry state as not yet loaded.
            this.Storages = new Dictionary<string, DriveInfoData> { { Resources.ConfigurationViewModel_Automatic, null } };
        }

        public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            if (!wizardState.Cameras.Any())
            {
                IsSkipped = true;
                return;
            }

            if (wizardState.IsSiteDesigner)
            {
                // In site-designer mode the page is needed only when at least one camera still has
                // NullCamera as its site designer camera.
                if (wizardState.Cameras.All(c => c.SelectedSiteDesignerCamera != SiteDesignerCamera.NullCamera))
                {
                    IsSkipped = true;
                    return;
                }
            }

            IsSkipped = false;

            this.IsSitesignerTextShown = wizardState.IsSiteDesigner;
            // The note shows when any MAC address appears on more than one camera entry and the
            // first entry of that group lacks multiple view areas. For example, two entries
            // sharing one MAC, the first with HasMultipleViewAreas false, turn it on.
            IsVmdMultiConfigurationTextShown =
                wizardState.Cameras.GroupBy(c => c.MacAddress).Any(group => group.Count() > 1 && !group.First().HasMultipleViewAreas);

            // Backward returns keep the current options and selections. Only forward arrivals
            // rebuild them.
            if (direction == WizardDirection.Forward)
            {
                // The ContainsKey guards let repeat forward visits run without Dictionary.Add
                // throwing on a duplicate key. On a first visit with motion support the order is
                // Motion, Continuous, None. If Motion first appears on a later visit, it lands
                // after None.
                if (wizardState.Cameras.Any(deviceViewModel => deviceViewModel.Device.SupportsMotion)
                    && !RecordingTypes.ContainsKey(Resources.ConfigurationViewModel_Motion))
                {
                    RecordingTypes.Add(Resources.ConfigurationViewModel_Motion, RecordingType.Motion);
                }

                if (!RecordingTypes.ContainsKey(Resources.ConfigurationViewModel_Continuous) && !RecordingTypes.ContainsKey(Resources.ConfigurationViewModel_None))
                {
                    RecordingTypes.Add(Resources.ConfigurationViewModel_Continuous, RecordingType.Continuous);
                    RecordingTypes.Add(Resources.ConfigurationViewModel_None, RecordingType.None);
                }

                SetDefaultRecordingMethod(wizardState);

                // A null saved retention means unlimited. The flag is set first, so the 90-day
                // KeepForDays that follows only fills the field and the settings keep null.
                if (!((TimeSpan?)this.userSettings.KeepForDays).HasValue)
                {
                    this.UnlimitedKeepForDays = true;
                    this.KeepForDays = TimeSpan.FromDays(90);
                }
                else
                {
                    this.UnlimitedKeepForDays = false;
                    this.KeepForDays = ((TimeSpan?)this.userSettings.KeepForDays).Value;
                }

                // A failed or empty fetch leaves only the Automatic entry, so the next forward
                // visit tries again.
                if (Storages.All(s => s.Key == Resources.ConfigurationViewModel_Automatic)) // only filled once
                {
                    await GetStoragesAsync(wizardState.ServerId);
                    // Makes WPF re-query command availability, since CanNavigateToNext depends on
                    // IsLoadingStorages, which has just been cleared.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Empty because every choice has already reached the user settings through the property
        /// setters.
        /// </summary>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }

        /// <summary>
        /// Selects the saved recording type if it is offered; otherwise it selects Continuous when
        /// any camera uses Api2019, and None if not. The saved type is captured first and written
        /// back afterwards, because the index setter overwrites it. For example, with Motion saved
        /// and no motion-capable camera, Motion is not offered, so Continuous or None is shown
        /// while the settings still hold Motion.
        /// </summary>
        private void SetDefaultRecordingMethod(WizardState wizardState)
        {
            var recordIndex = this.RecordingTypes.IndexOf(p => p.Value == this.userSettings.RecordingType);
            var value = this.userSettings.RecordingType;
            if (recordIndex == -1)
            {
                var desiredRecordingType = wizardState.Cameras.Any(deviceViewModel => deviceViewModel.Device.ApiMode == Telvonex.Net.ApiMode.Api2019)
                    ? RecordingType.Continuous
                    : RecordingType.None;
                recordIndex = this.RecordingTypes.IndexOf(p => p.Value == desiredRecordingType);
            }

            this.SelectedRecordingTypeIndex = recordIndex;
            this.userSettings.RecordingType = value;
        }

        private async Task GetStoragesAsync(Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            try
            {
                // The flag holds Next disabled during the fetch. The finally block clears it on
                // success, early return and exception alike.
                this.IsLoadingStorages = true;
                var storagesList = await this.storageService.GetDisksAsync(serverId, System.Threading.CancellationToken.None);
                // Only available disks whose account size and available size both meet the minimum
                // are offered.
                var storageCollection = storagesList
                    .Where(s => !s.IsAccountSizeBelowMinimum && !s.IsAvailableSizeBelowMinimum && s.IsAvailable)
                    .ToList();

                // With nothing usable, the method returns before touching Storages or the
                // selection.
                if (!storageCollection.Any())
                {
                    return;
                }

                // A new dictionary replaces the old one as a whole, with Automatic first at index
                // 0.
                var storagesToUse = new Dictionary<string, DriveInfoData> { { Resources.ConfigurationViewModel_Automatic, null } };

                foreach (var storage in storageCollection)
                {
                    storagesToUse.Add(storage.Name, storage);
                }

                this.Storages = storagesToUse;

                // A blank saved path selects Automatic. Otherwise the entry with the matching
                // RootPath is selected; if none matches, the -1 index leaves the saved path
                // unchanged.
                SelectedStorageIndex = string.IsNullOrWhiteSpace(this.userSettings.Storage) ? this.Storages.IndexOf(s => string.Equals(s.Key, Resources.ConfigurationViewModel_Automatic))
                        : this.Storages.IndexOf(s => s.Value?.RootPath == this.userSettings.Storage);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication failures are logged and not rethrown, so the page keeps only the
                // Automatic choice.
                Log.Warn(@"Unable to fetch storages: {0}", ex);
            }
            finally
            {
                IsLoadingStorages = false;
            }
        }
    }
}
