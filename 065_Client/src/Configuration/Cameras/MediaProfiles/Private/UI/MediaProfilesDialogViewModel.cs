/*
 * Loads per-camera media profile configurations for the server picked in the server selector and
 * lists them as rows. Each camera can be opened in a configuration dialog, alone or with others.
 * The raw DTOs from each fetch are kept in a list beside the row view models built from them, and
 * the edit dialog is fed from that list. A server change swaps the camera cache subscription,
 * clears the cached audio devices and reloads everything. A camera cache change refetches only the
 * affected cameras and replaces their rows in place. Edit is allowed through a flag recomputed on
 * selection changes: the enabled selected cameras must have matching capabilities in their high,
 * medium and low profiles.
 */
using Client.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls.ServerSelection;
using Client.Properties;
using CA.Core;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Streaming.MediaStreaming;
using System.Windows.Threading;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    /// <summary>
    /// Dialog view model whose bindable properties live in the base class's Get/Set store, keyed by
    /// property name.
    /// </summary>
    internal class MediaProfilesDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Lock object taken around the writes of canExecuteEdit in the selection-changed and
        /// server-changed handlers.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly ICacheService cacheService;
        private readonly IMediaProfileService mediaProfileService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        /// <summary>
        /// DTOs from the last fetch, including cameras the user cannot see; a full load replaces
        /// the whole list, and a partial refresh overwrites entries matched by CameraId.
        /// </summary>
        private readonly List<MediaProfileConfigurationsDto> mediaProfileDtos = new List<MediaProfileConfigurationsDto>();
        private readonly Dispatcher dispatcher;
        private readonly IDeviceFacade deviceFacade;
        private readonly ICameraAudioService cameraAudioService;

        /// <summary>
        /// Aux audio devices of the current server; null means not fetched yet, and a server change
        /// sets it back to null.
        /// </summary>
        private IEnumerable<AudioDeviceDto> auxAudioDevices;
        /// <summary>
        /// Edit availability computed by CanExecuteEditMediaProfiles; EditCommand also needs a
        /// non-empty selection.
        /// </summary>
        private bool canExecuteEdit;
        /// <summary>
        /// Camera cache of the selected server; it is replaced, and its CamerasChanged handler
        /// moved, when the server changes.
        /// </summary>
        private ICameraCache cameraCache;

        public MediaProfilesDialogViewModel(ServerId selectedServerId,
            ICacheService cacheService,
            IMediaProfileService mediaProfileService,
            IViewService viewService,
            IProgressService progressService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider,
            IDeviceFacade deviceFacade,
            ICameraAudioService cameraAudioService)
        {
            this.cacheService = cacheService;
            this.mediaProfileService = mediaProfileService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.deviceFacade = deviceFacade;
            this.cameraAudioService = cameraAudioService;

            // The manage check limits server selection to servers where the user may manage
            // cameras.
            var serverSelectionControlParameters = new ServerSelectionControlParameters(
                selectedServerId,
                showManualConnectionButton: true,
                canManage: permission => permission.CanManageCameras);
            ServerSelectionControlViewModel = serverSelectionViewModelProvider(serverSelectionControlParameters);

            // Disabled cameras can be selected but are ignored when canExecuteEdit is computed, so
            // the flag decides whether any enabled camera takes part.
            EditCommand = new RelayCommandAsync(ExecuteEditMediaProfilesAsync, () =>
            {
                return canExecuteEdit && SelectedCameraMediaProfiles.Any();
            });

            // Cache for the server selected at construction; HandleSelectedServerChangedAsync
            // swaps it later.
            cameraCache = cacheService.GetCache<ICameraCache>(ServerSelectionControlViewModel.SelectedServerId);

            SelectedCameraMediaProfiles = new ObservableCollection<object>();
            // Subscribed here and not in OnLoaded, so OnUnloaded is the only place it is removed.
            SelectedCameraMediaProfiles.CollectionChanged += HandleSelectedCamerasChanged;

            // Captures the constructing thread's dispatcher; OnCamerasChanged marshals cache
            // events onto it before touching the bound collections.
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        public ICommand EditCommand { get; private set; }

        public IServerSelectionControlViewModel ServerSelectionControlViewModel { get; private set; }
        public ObservableCollection<MediaProfileConfigurationsViewModel> MediaProfileConfigurations
        {
            get => Get<ObservableCollection<MediaProfileConfigurationsViewModel>>();
            set => Set(value);
        }

        /// <summary>
        /// Typed as object to suit the view's multi-selection binding; GetSelectedAndEnabled casts
        /// the items back to row view models.
        /// </summary>
        public ObservableCollection<object> SelectedCameraMediaProfiles
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        public string FilterText
        {
            get => Get<string>();
            set => Set(value);
        }

        public override void OnLoaded()
        {
            // Both subscriptions are removed again in OnUnloaded.
            ServerSelectionControlViewModel.ServerSelectionChanged += HandleSelectedServerChanged;
            cameraCache.CamerasChanged += OnCamerasChanged;
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            ServerSelectionControlViewModel.ServerSelectionChanged -= HandleSelectedServerChanged;
            SelectedCameraMediaProfiles.CollectionChanged -= HandleSelectedCamerasChanged;
            cameraCache.CamerasChanged -= OnCamerasChanged;
        }

        internal async Task<IEnumerable<MediaProfileConfigurationsViewModel>>
            GetAllMediaProfileConfigurationsAsync(ServerId serverId)
        {
            // A null camera id list asks the service for every camera, and replaceExisting
            // rebuilds mediaProfileDtos from scratch.
            return await GetMediaProfileConfigurationsAsync(serverId, true, null);
        }

        internal async Task<IEnumerable<MediaProfileConfigurationsViewModel>> 
            GetMediaProfileConfigurationsAsync(
                ServerId serverId,
                bool replaceExisting, List<int> cameraIds)
        {
            // Null and empty differ: null means all cameras, while an empty list returns nothing
            // without opening a progress dialog.
            if (cameraIds != null && !cameraIds.Any())
                return Enumerable.Empty<MediaProfileConfigurationsViewModel>();

            // The work runs inside a progress dialog that shows the given error message on an
            // exception; a null result is turned into an empty sequence at the end.
            var profileConfigurationsViewModels = await progressService.ShowProgressAsync(this,
                async (model, ct ) =>
            {
                model.Title = Resources.MediaProfiles_Get_Title;
                model.Message = Resources.MediaProfiles_Get;
                model.AddErrorMessage<Exception>(Resources.MediaProfiles_Get_Failed);

                var profileConfigurations = await mediaProfileService
                    .GetMediaProfileConfigurationsAsync(serverId, ct, cameraIds);

                // Materialized once so that UpdateMediaProfileDtos and ToViewModels enumerate the
                // same items.
                var mediaProfilesRetrievedFromDevice = profileConfigurations.ToList();

                UpdateMediaProfileDtos(mediaProfilesRetrievedFromDevice, replaceExisting);

                // Only cameras the user has access to become rows, but mediaProfileDtos still
                // receives every fetched DTO.
                var cameraDOs = cameraCache
                    .List
                    .Where(camera => camera.UserPrivileges.HasAccess);

                return ToViewModels(mediaProfilesRetrievedFromDevice, cameraDOs);
            });

            return profileConfigurationsViewModels ?? Enumerable.Empty<MediaProfileConfigurationsViewModel>();
        }

        private async Task RefreshViewModelAsync()
        {
            // Edit is disabled and the filter and selection are cleared before reloading. Clearing
            // the selection also runs HandleSelectedCamerasChanged, which finds no selection and
            // sets the flag to false.
            canExecuteEdit = false;
            FilterText = string.Empty;
            SelectedCameraMediaProfiles.Clear();
            
            var profileConfigurationsViewModels =
                await GetAllMediaProfileConfigurationsAsync(ServerSelectionControlViewModel.SelectedServerId);

            // The collection is replaced, not edited, so the view rebinds to the new rows.
            MediaProfileConfigurations = new ObservableCollection<MediaProfileConfigurationsViewModel>(
                profileConfigurationsViewModels);
        }

        private async Task ExecuteEditMediaProfilesAsync()
        {
            Log.Info("ControlEvent - edit clicked");
            // Only enabled selected cameras are passed on; ToList forces the lazy id query before
            // the await.
            var selected = GetSelectedAndEnabled();
            var cameraIds = selected.Select(camera => camera.CameraId);
            var selectedMediaProfileDtos = GetMediaProfileDtos(cameraIds).ToList();

            // Fetched from the device facade only on the first edit per server; later edits reuse
            // the cached result.
            var auxAudioDevices = await GetAuxAudioDevicesAsync();

            var dialog = new ConfigureMediaProfilesDialogViewModel(
                selectedMediaProfileDtos,
                auxAudioDevices,
                mediaProfileService,
                ServerSelectionControlViewModel.SelectedServerId,
                progressService,
                viewService,
                cameraAudioService,
                cacheService
                );
            viewService.ShowDialog<ConfigureMediaProfilesDialog>(this, dialog);
        }

        private async Task<IEnumerable<AudioDeviceDto>> GetAuxAudioDevicesAsync()
        {
            // A cached empty sequence also counts as fetched, so a failed fetch is not retried
            // until the server changes.
            if (auxAudioDevices != null)
                return auxAudioDevices;

            auxAudioDevices = await progressService.ShowProgressAsync(this,
                async (model, ct) =>
                {

                    model.Title = Resources.Camera_GetAudioDevicesInfoTitle;
                    model.Message = Resources.Camera_GetAudioDevicesInfo;
                    model.AddErrorMessage<Exception>(Resources.Camera_GetAudioDevicesInfoFailed);

                    var resultDtos = await deviceFacade.GetAllAuxAudioDevicesAsync(
                        ServerSelectionControlViewModel.SelectedServerId);

                    // One failure shows a single message box, but the successful results are still
                    // kept. Example: three results with one failure show the box and return two
                    // devices.
                    if (resultDtos.Any(r => r.Result != DeviceOperationResult.Success))
                    {
                            viewService.ShowMessageBox(this,
                                Resources.Camera_GetAudioDevicesInfoFailed,
                                Resources.Camera_GetAudioDevicesInfoTitle,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    // The result is a deferred query over resultDtos, so it is evaluated again
                    // each time the cached sequence is enumerated.
                    return resultDtos
                        .Where(r => r.Result == DeviceOperationResult.Success)
                        .Select(r => r.AudioDeviceDto);
                }) ?? Enumerable.Empty<AudioDeviceDto>();

            return auxAudioDevices;
        }

        private bool CanExecuteEditMediaProfiles()
        {
            return HasSelectedProfiles() &&
                   ProfilesOfSelectedCamerasAreIdentical();
        }

        private bool ProfilesOfSelectedCamerasAreIdentical()
        {
            // Example: no enabled selection gives false, and one camera gives true with no
            // capability comparison.
            var selected = GetSelectedAndEnabled().ToList();
            if (!selected.Any()) return false;
            if (selected.Count == 1) return true;

            // Profiles are grouped by tier, so each tier is compared only with the same tier of
            // the other selected cameras.
            IList<MediaProfileViewModel> high = selected
                .Select(profile => profile.HighProfile).ToList();
            IList<MediaProfileViewModel> medium = selected
                .Select(profile => profile.MediumProfile).ToList();
            IList<MediaProfileViewModel> low = selected
                .Select(profile => profile.LowProfile).ToList();

            return CapabilitiesAreIdentical(high)
                   && CapabilitiesAreIdentical(medium)
                   && CapabilitiesAreIdentical(low);
        }

        private static bool CapabilitiesAreIdentical(IList<MediaProfileViewModel> mediaProfiles)
        {
            // Callers pass lists of at least two items, so First does not throw. Example: [null,
            // null] gives true, [A, null] gives false because a null appears after a non-null
            // first, and [A, B] compares capabilities.
            var firstProfile = mediaProfiles.First();
            if (firstProfile == null)
                return AllProfilesAreNull(mediaProfiles);

            // The null check runs first so that the capabilities selector never dereferences a
            // null profile.
            return NoProfilesAreNull(mediaProfiles)
                && CapabilitiesAreIdentical(mediaProfiles.Select(
                profile => profile.MediaEncodingCapabilities).ToList());
        }

        private static bool CapabilitiesAreIdentical(IList<MediaEncodingCapabilitiesDto> capabilities)
        {
            var firstCapabilities = capabilities.First();
            // Each capabilities object is compared with the first one using IsIdentical, the first
            // included.
            return capabilities.All(c => c.IsIdentical(firstCapabilities));
        }

        private static bool AllProfilesAreNull(IEnumerable<MediaProfileViewModel> mediaProfiles)
        {
            return mediaProfiles.All(profile => profile == null);
        }

        private static bool NoProfilesAreNull(IEnumerable<MediaProfileViewModel> mediaProfiles)
        {
            return mediaProfiles.All(profile => profile != null);
        }

        private async Task RefreshMediaProfileConfigurationsAsync(
            IEnumerable<int> camerasToRefresh)
        {
            // Materialized so the empty check and the fetch use one snapshot of the ids.
            var cameraIds = camerasToRefresh.ToList();
            if (!cameraIds.Any()) return;

            // replaceExisting is false, so only the fetched cameras' entries in mediaProfileDtos
            // are overwritten.
            var refreshedViewModels = await GetMediaProfileConfigurationsAsync(
                ServerSelectionControlViewModel.SelectedServerId, false, cameraIds);
            foreach (var mediaProfile in refreshedViewModels)
            {
                // Camera ids come from HandleCamerasChangedAsync, which keeps only ids already
                // shown. Each refreshed row replaces the old one at the same index, so row order
                // is kept.
                int index = MediaProfileConfigurations.IndexOf(profile =>
                    profile.CameraId == mediaProfile.CameraId);
                MediaProfileConfigurations.RemoveAt(index);
                MediaProfileConfigurations.Insert(index, mediaProfile);
            }
        }

        private void UpdateMediaProfileDtos(
            IEnumerable<MediaProfileConfigurationsDto> dtos, bool replaceExisting)
        {
            if (replaceExisting)
            {
                mediaProfileDtos.Clear();
                mediaProfileDtos.AddRange(dtos.ToList());
                return;
            }

            // The partial path overwrites entries by CameraId and never adds or removes any, so
            // the list length stays the same.
            foreach (var updatedDto in dtos)
            {
                var updated = updatedDto.CameraId;

                var index = mediaProfileDtos.IndexOf(
                    config => config.CameraId == updated);

                mediaProfileDtos[index] = updatedDto;
            }
        }

        private bool HasSelectedProfiles()
        {
            // Both the row collection and the selection must exist and be non-empty; the null
            // checks cover the state before the first load.
            bool collectionsArePopulated =
                MediaProfileConfigurations != null &&
                MediaProfileConfigurations.Any();

            bool cameraIsSelected =
                SelectedCameraMediaProfiles != null &&
                SelectedCameraMediaProfiles.Any();
            return collectionsArePopulated && cameraIsSelected;
        }

        private void HandleSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // The event signature is synchronous, so the async work is started here and its task
            // is handed to FailOnFaulted.
            HandleSelectedServerChangedAsync(e).FailOnFaulted();
        }
        private async Task HandleSelectedServerChangedAsync(ServerSelectionChangedEventArgs e)
        {
            // Unsubscribing from the old cache first keeps change events for the previous server
            // from refreshing rows of the new one.
            cameraCache.CamerasChanged -= OnCamerasChanged;
            cameraCache = cacheService.GetCache<ICameraCache>(e.SelectedServerId);
            cameraCache.CamerasChanged += OnCamerasChanged;
            // Aux audio devices belong to one server, so the cache is cleared to force a new fetch
            // on the next edit.
            auxAudioDevices = null;
            await RefreshViewModelAsync();
            
            lock (syncRoot)
            {
                // Edit stays disabled after the reload, because the new rows start with no
                // selection.
                canExecuteEdit = false;
            }
        }

        private void HandleSelectedCamerasChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            lock (syncRoot)
            {
                // Recomputed after every selection change, including the Clear in
                // RefreshViewModelAsync.
                canExecuteEdit = CanExecuteEditMediaProfiles();
            }
        }

        private IEnumerable<MediaProfileConfigurationsViewModel> GetSelectedAndEnabled()
        {
            // Cast requires every selected item to be a MediaProfileConfigurationsViewModel; any
            // other item type throws when the sequence is enumerated.
            return SelectedCameraMediaProfiles
                .Cast<MediaProfileConfigurationsViewModel>()
                .Where(selected => selected.IsEnabled);
        }

        private static IEnumerable<MediaProfileConfigurationsViewModel>
            ToViewModels(IEnumerable<MediaProfileConfigurationsDto> mediaProfileDtos,
            IEnumerable<CameraDO> cameraDOs)
        {
            // cameraDOs is a deferred filter over the cache list, so each Contains and First call
            // here evaluates it again. DTOs for cameras without access are dropped.
            var validCameraDtos = mediaProfileDtos.Where(dto => cameraDOs.Contains(
                cameraDo => cameraDo.Id == dto.CameraId));

            return validCameraDtos.Select(dto =>
            {
                var cameraDo = cameraDOs.First(cameraDo => cameraDo.Id == dto.CameraId);
                return ToViewModel(dto, cameraDo);
            });
        }

        private static MediaProfileConfigurationsViewModel 
            ToViewModel(MediaProfileConfigurationsDto dto,
            CameraDO cameraDo)
        {
            // A missing tier stays null; CapabilitiesAreIdentical relies on null to mean the tier
            // does not exist.
            MediaProfileViewModel highProfile = null;
            if (dto.HighMediaProfileConfigurationDto != null)
            {
                highProfile = new MediaProfileViewModel(
                    dto.HighMediaProfileConfigurationDto.CameraMediaProfileDto.VideoProfile,
                    dto.HighMediaProfileConfigurationDto.MediaCapabilitiesDto);
            }

            MediaProfileViewModel mediumProfile = null;
            if (dto.MediumMediaProfileConfigurationDto != null)
            {
                mediumProfile = new MediaProfileViewModel(
                    dto.MediumMediaProfileConfigurationDto.CameraMediaProfileDto.VideoProfile,
                    dto.MediumMediaProfileConfigurationDto.MediaCapabilitiesDto);
            }

            MediaProfileViewModel lowProfile = null;
            if (dto.LowMediaProfileConfigurationDto != null)
            {
                lowProfile = new MediaProfileViewModel(
                    dto.LowMediaProfileConfigurationDto.CameraMediaProfileDto.VideoProfile,
                    dto.LowMediaProfileConfigurationDto.MediaCapabilitiesDto);
            }

            int cameraId = dto.CameraId;
            // The microphone counts as enabled when either live-view or recording audio is on, and
            // the speaker flag only records whether a speaker device id is set.
            bool microphoneEnabled = IsMicrophoneEnabled(dto);
            bool speakerDeviceIdHasValue = dto.SpeakerDeviceId.HasValue;
            return new MediaProfileConfigurationsViewModel(
                dto.CameraName, cameraId, 
                dto.DeviceModel,
                highProfile, mediumProfile, lowProfile, cameraDo,
                microphoneEnabled,
                speakerDeviceIdHasValue
            );
        }

        private IEnumerable<MediaProfileConfigurationsDto> GetMediaProfileDtos(
            IEnumerable<int> cameraIds)
        {
            // cameraIds is enumerated once for each stored DTO, so callers pass a materialized
            // list.
            return mediaProfileDtos
                .Where(config => cameraIds.Contains(config.CameraId));
        }

        private static bool IsMicrophoneEnabled(MediaProfileConfigurationsDto dto)
        {
            return dto.LiveViewAudio || dto.RecordAudio;
        }

        private void OnCamerasChanged(object sender, CamerasChangedEventArgs e)
        {
            // The async lambda becomes an async void delegate, so Invoke returns at the first
            // await. The rest of the handling continues on the dispatcher thread.
            dispatcher.Invoke(new Action(async () => 
                await HandleCamerasChangedAsync(e)));
        }

        private async Task HandleCamerasChangedAsync(CamerasChangedEventArgs e)
        {
            // Cameras without an Id are skipped. Example: ids 4, null and 4 give the sequence 4,
            // 4.
            var cameras = e.Cameras
                .Where(camera => camera.Id != null)
                .Select(camera => (int) camera.Id);
            // Only cameras that already have a row are refreshed. Changes to other cameras are
            // ignored here.
            var cameraIds = cameras.Where(id =>
                MediaProfileConfigurations.Contains(profile =>
                profile.CameraId == id));
            // ToList snapshots the ids before the refresh changes MediaProfileConfigurations,
            // which the lazy query reads. Distinct fetches each camera once.
            var camerasToRefresh = cameraIds.Distinct().ToList();

            // Edit is disabled during the refresh and re-evaluated against the selection
            // afterwards.
            canExecuteEdit = false;
            await RefreshMediaProfileConfigurationsAsync(camerasToRefresh);
            // Recomputed because the replaced rows may carry different capabilities or enabled
            // state than before.
            canExecuteEdit = CanExecuteEditMediaProfiles();
        }
    }
}
