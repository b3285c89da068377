/*
 * Shows body-worn metadata markers on a playback timeline and lets the user jump to one. Register
 * runs a first refresh, then refreshes again whenever the timeline's cameras or end date change.
 * Each refresh cancels the previous one through a shared CancellationTokenSource and runs through
 * a throttler created with a limit of 1. A refresh takes the virtual cameras, checks which are
 * connected to a bodyworn user, fetches metadata, maps it and replaces Icons if the result
 * differs. TimelineViewModel must be set before Register, and Unregister detaches the handlers and
 * cancels pending work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Common;
using Client.Common.Cache.BodywornMetadata;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;
using WindowsClientApi.Video.Bodyworn;

namespace Client.Views.Tab.Playback.BodywornMetadata
{
    internal class BodywornMetadataControlViewModel : ViewModelBase, IBodywornMetadataControlViewModel, ITimelineModule
    {
        #region Private fields

        private readonly IDispatcherService _dispatcherService;
        /// <summary>
        /// Maps each fetched metadata DTO to the item placed in Icons and the item GoToCommand
        /// expects.
        /// </summary>
        private readonly Func<BodywornMetadataInfoDto, BodywornMetadataInfo> _bwmProvider;
        private readonly IBodywornMetadataSearchFacade _bodywornMetadataSearchFacade;
        private readonly IBodywornFacade _bodywornFacade;
        /// <summary>
        /// Shared by every refresh; constructed with a limit of 1.
        /// </summary>
        private readonly TaskThrottler _throttler = new TaskThrottler(1);

        /// <summary>
        /// Belongs to the most recent refresh; it is replaced on each refresh and cancelled on
        /// Unregister so stale work returns at its cancellation checks instead of touching Icons.
        /// </summary>
        private CancellationTokenSource _cts;

        #endregion

        #region Constructor

        public BodywornMetadataControlViewModel(
            IDispatcherService dispatcherService,
            IBodywornMetadataSearchFacade bodywornMetadataSearchFacade,
            IBodywornFacade bodywornFacade,
            Func<BodywornMetadataInfoDto, BodywornMetadataInfo> bwmProvider)
        {
            _dispatcherService = dispatcherService;
            _bwmProvider = bwmProvider;

            _bodywornMetadataSearchFacade = bodywornMetadataSearchFacade;
            _bodywornFacade = bodywornFacade;

            SelectedItems = new ObservableCollection<object>();
            MenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();
            Icons = new ConcurrentObservableCollection<TimelineIcon>();

            FilterTypes = new Dictionary<string, string> { { BodywornMetadataInfo.FilterKey, Resources.Filter_BodywornMetadata } };

            // An explicit parameter wins; otherwise the single selected item is used. The command
            // can run only for a metadata parameter or exactly one selection, so with two items
            // selected and no parameter it is disabled.
            GoToCommand = new RelayCommand(
                o => GoToBodywornRecording(o as BodywornMetadataInfo ?? SelectedItems.FirstOrDefault() as BodywornMetadataInfo),
                o => o is BodywornMetadataInfo || SelectedItems.Count == 1);
        }

        #endregion

        #region Public properties

        public ICommand GoToCommand { get; }

        public ITimelineViewModel TimelineViewModel { get; set; }

        public IAggregatedStreamController StreamControllers { get; set; }

        public bool ShowBodywornMetadataIcon
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ObservableCollection<object> SelectedItems
        {
            get => Get<ObservableCollection<object>>();
            set => Set(value);
        }

        public string FilterOnString
        {
            get => Get<string>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; }

        public IConcurrentObservableCollection<TimelineIcon> Icons { get; }

        public IDictionary<string, string> FilterTypes { get; }
        /// <summary>
        /// True while a jump moves the positions; it is reset through the dispatcher at
        /// ContextIdle, so it stays true until UI work queued by the position change has run.
        /// </summary>
        public bool IsJumping { get; private set; }

        #endregion

        #region Public methods

        public void Register()
        {
            RefreshBodywornMetaDataTimelineIcons();

            // Both the event and the Cameras property change trigger a refresh; a later refresh
            // cancels an earlier one.
            TimelineViewModel.CamerasChanged += OnCamerasChanged;
            TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;
        }

        public void Unregister()
        {
            TimelineViewModel.CamerasChanged -= OnCamerasChanged;
            TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;

            // Cancelling lets work already queued on the throttler stop at its next token check.
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = null;
        }

        #endregion

        #region Private methods

        private void RefreshBodywornMetaDataTimelineIcons()
        {
            // Cancelling the previous token keeps an older, slower fetch from overwriting icons
            // produced by this newer one.
            _cts?.Cancel();
            _cts?.Dispose();
            _cts = new CancellationTokenSource();

            var ct = _cts.Token;

            _throttler.Run(() => Task.Run(async () =>
            {
                // Queued work may only start after a newer refresh has already cancelled this
                // token.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                await RefreshBodywornMetaDataTimelineIconsInternalAsync(ct);
            }, ct)).FailOnFaulted(TaskPriority.Lowest);
        }

        private async Task RefreshBodywornMetaDataTimelineIconsInternalAsync(CancellationToken ct)
        {
            // Only virtual cameras are candidates; the null-conditional check with == true skips
            // null entries as well as non-virtual cameras.
            var cameras = TimelineViewModel.Cameras?
                .Where(camera => camera?.IsVirtualCamera == true)
                .Select(DtoDOConverter.ConvertToCameraIdDto)
                .ToList();

            // Without candidate cameras the icons are cleared and hidden.
            if (cameras == null || !cameras.Any())
            {
                Icons.Clear();
                ShowBodywornMetadataIcon = false;
                return;
            }

            try
            {
                var bodywornCameras = await _bodywornFacade.CamerasConnectedToBodywornUserAsync(cameras);

                // When no camera is connected the icon is hidden, but the existing Icons are left
                // in place.
                if (!bodywornCameras.Any())
                {
                    ShowBodywornMetadataIcon = false;
                    return;
                }

                if (ct.IsCancellationRequested)
                {
                    return;
                }

                // The metadata query covers every candidate camera, not just the ones reported as
                // connected to a bodyworn user.
                var list = await _bodywornMetadataSearchFacade.GetBodywornMetadataAsync(
                    cameras.Select(camera => new WindowsClientApi.Common.IdDto(camera.ServerId, camera.CameraId)).ToList(), ct);

                if (ct.IsCancellationRequested)
                {
                    return;
                }

                var timelineData = list.Select(bwm => _bwmProvider(bwm)).ToList();

                // If the new items equal the current ones element by element, the collection is
                // left alone so it raises no clear and add notifications.
                if (Icons.SequenceEqual(timelineData))
                {
                    return;
                }

                Icons.Clear();
                Icons.AddRange(timelineData);
                // With an empty result the icons are cleared and the icon is hidden.
                ShowBodywornMetadataIcon = Icons.Any();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Non-fatal errors are logged and the icons keep their previous state.
                Log.Warn($"Exception occured when fetching bodyworn information for cameras {cameras}: {ex}");
            }
        }

        private void OnCamerasChanged(object sender, EventArgs eventArgs)
        {
            RefreshBodywornMetaDataTimelineIcons();
        }

        private void GoToBodywornRecording(BodywornMetadataInfo bodywornMetadata)
        {
            if (bodywornMetadata == null)
            {
                Log.Debug("No bodyworn recording to go to");
                return;
            }

            Log.Info("Go to bodyworn metadata recording: {0}", bodywornMetadata);

            try
            {
                // Set before the positions change so it is already true while they update.
                IsJumping = true;

                // The stream controllers and the timeline are moved to the same UTC position.
                StreamControllers.UtcPosition = bodywornMetadata.Position;
                TimelineViewModel.Position = bodywornMetadata.Position;

                // Selection only matters when several cameras are shown. The target is found by
                // comparing CameraId values; if none matches, targetCamera is null and the
                // selection stays cleared after the first call.
                if (TimelineViewModel.Cameras?.Count() > 1)
                {
                    // If we have more cameras than just the one on the body worn, we should select
                    // the camera for the bodyworn so it does not jump to another.
                    var targetCamera = TimelineViewModel.Cameras.FirstOrDefault(
                        c => new CameraId(c) == bodywornMetadata.CameraId);

                    Log.Info("Selecting camera of the bodyworn recording: {0}", targetCamera);

                    TimelineViewModel.SelectCamera(null);
                    TimelineViewModel.SelectCamera(targetCamera);
                }
            }
            finally
            {
                // In the finally block IsJumping is reset even if setting a position throws.
                _dispatcherService.BeginDispatchOnUIThread(() => IsJumping = false, System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        private void TimelineViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Cameras and EndDate changes start a refresh; every other property is ignored.
            switch (e.PropertyName)
            {
                case nameof(ITimelineViewModel.Cameras):
                case nameof(ITimelineViewModel.EndDate):
                    RefreshBodywornMetaDataTimelineIcons();
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
