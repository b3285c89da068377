/*
 * Timeline module that shows body-worn metadata icons for the timeline's cameras and moves
 * playback to a chosen item. Register loads the icons, then subscribes to camera-list changes and
 * to Cameras and EndDate property changes. Each of these starts a refresh that cancels the
 * previous token source and queues a background load through the throttler. The load asks the
 * search facade about every camera's server and camera ids, maps the results through the provider
 * delegate, and replaces Icons only when they differ. Unregister unsubscribes and cancels any
 * pending load. TimelineViewModel must be set before Register, and StreamControllers before a
 * jump.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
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

namespace Client.Views.Tab.Playback.Private.BodywornMetadata
{
    internal class BodywornMetadataControlViewModel : ViewModelBase, IBodywornMetadataControlViewModel, ITimelineModule
    {
        private readonly IDispatcherService dispatcherService;
        private readonly Func<BodywornMetadataInfoDto, BodywornMetadataInfo> bwmProvider;
        private readonly IBodywornMetadataSearchFacade bodywornMetadataSearchFacade;
        /// <summary>
        /// All refresh work passes through this throttler, created with a limit of 1.
        /// </summary>
        private readonly TaskThrottler throttler = new TaskThrottler(1);
        /// <summary>
        /// Token source of the newest refresh. It is cancelled and disposed by the next refresh or
        /// by Unregister, so older loads stop at their next cancellation check.
        /// </summary>
        private CancellationTokenSource cts;

        public BodywornMetadataControlViewModel(
            IDispatcherService dispatcherService,
            IBodywornMetadataSearchFacade bodywornMetadataSearchFacade,
            Func<BodywornMetadataInfoDto, BodywornMetadataInfo> bwmProvider)
        {
            this.dispatcherService = dispatcherService;
            this.bwmProvider = bwmProvider;
            this.bodywornMetadataSearchFacade = bodywornMetadataSearchFacade;

            SelectedItems = new ObservableCollection<object>();
            MenuItems = new ConcurrentObservableCollection<MenuItemViewModel>();
            Icons = new ConcurrentObservableCollection<TimelineIcon>();
            FilterTypes = new Dictionary<string, string>
            {
                {BodywornMetadataInfo.FilterKey, Resources.Filter_BodywornMetadata}
            };

            // The command uses its parameter when that is a BodywornMetadataInfo, otherwise the
            // first selected item. It is enabled only for such a parameter or exactly one selected
            // item; two selections and no parameter disable it.
            GoToCommand = new RelayCommand(
                o => GoToBodywornRecording(o as BodywornMetadataInfo ?? SelectedItems.FirstOrDefault() as BodywornMetadataInfo),
                o => o is BodywornMetadataInfo || SelectedItems.Count == 1);
        }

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
        /// True while GoToBodywornRecording moves the position. It is reset on the UI thread once
        /// the dispatcher reaches ContextIdle priority.
        /// </summary>
        public bool IsJumping { get; private set; }
        public void Register()
        {
            // Icons are loaded once before the change handlers are attached.
            RefreshBodywornMetaDataTimelineIcons();
            TimelineViewModel.CamerasChanged += OnCamerasChanged;
            TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;
        }

        public void Unregister()
        {
            TimelineViewModel.CamerasChanged -= OnCamerasChanged;
            TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;
            cts?.Cancel();
            cts?.Dispose();
            // Clearing the field makes a later Unregister or refresh skip the already disposed
            // source.
            cts = null;
        }

        private void RefreshBodywornMetaDataTimelineIcons()
        {
            // Cancelling before replacement makes an earlier load that is queued or running stop
            // at its next check.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;

            // Task.Run is given the token, so a load cancelled before it starts never runs. The
            // inner check covers cancellation between start and the first await.
            throttler.Run(
                    () => Task.Run(
                                async () =>
                                {
                                    if (ct.IsCancellationRequested)
                                    {
                                        return;
                                    }

                                    await RefreshBodywornMetaDataTimelineIconsInternalAsync(ct);
                                },
                                ct
                            ),
                    TaskPriority.Normal
                )
                .FailOnFaulted();
        }

        private async Task RefreshBodywornMetaDataTimelineIconsInternalAsync(CancellationToken ct)
        {
            // Null cameras are dropped. With no cameras the icons are cleared and hidden.
            var cameras = TimelineViewModel.Cameras?.Where(camera => camera != null).ToList();
            if (cameras == null || !cameras.Any())
            {
                Icons.Clear();
                ShowBodywornMetadataIcon = false;
                return;
            }

            if (ct.IsCancellationRequested)
            {
                return;
            }

            try
            {
                // Each camera's ServerId is cast to Guid and Id is read through Value. If either
                // is null, the exception is caught below and only logged.
                var bwmResult = await bodywornMetadataSearchFacade.GetBodywornMetadataAsync(
                        cameras.Select(
                                    camera => new
                                              WindowsClientApi.Common.IdDto((Guid)camera.ServerId, camera.Id.Value)
                                )
                                .ToList(),
                        ct
                    );

                // A newer refresh may have cancelled this one during the query. Its results are
                // then dropped, so stale data never replaces current icons.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                IEnumerable<BodywornMetadataInfo> bwmInfos =
                    bwmResult.Select(bwm => bwmProvider(bwm)).ToList();
                // If the new results match the current icons item by item, the collection and the
                // visibility flag are left untouched, and no change notifications are raised.
                if (Icons.SequenceEqual(bwmInfos))
                {
                    return;
                }

                Icons.Clear();
                Icons.AddRange(bwmInfos);
                // The icon flag is true only when at least one icon was loaded.
                ShowBodywornMetadataIcon = Icons.Any();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // On failure the existing icons and flag stay as they were.
                Log.Warn("Exception occured in get bodyworn metadata for recording export: {0}", ex);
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
                IsJumping = true;
                // Playback streams are moved before the timeline's own position.
                StreamControllers.UtcPosition = bodywornMetadata.Position;
                TimelineViewModel.Position = bodywornMetadata.Position;

                // Camera selection changes only when the timeline shows more than one camera. If
                // no camera matches, FirstOrDefault returns null and the selection is simply
                // cleared.
                if (TimelineViewModel.Cameras?.Count() > 1)
                {
                    var camera = TimelineViewModel.Cameras.FirstOrDefault(
                        c => new CameraId(c) == bodywornMetadata.CameraId
                    );
                    Log.Info("Selecting camera of the bodyworn recording: {0}", camera);
                    TimelineViewModel.SelectCamera(null);
                    TimelineViewModel.SelectCamera(camera);
                }
            }
            finally
            {
                // Resetting in finally keeps IsJumping from staying true if moving the position
                // throws.
                dispatcherService.BeginDispatchOnUIThread(
                    () => IsJumping = false,
                    DispatcherPriority.ContextIdle
                );
            }
        }

        private void TimelineViewModelOnPropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change to the camera list can arrive both here and through CamerasChanged. The
                // second refresh cancels the first, and other property names are ignored.
                case nameof(TimelineViewModel.Cameras):
                case nameof(TimelineViewModel.EndDate):
                    RefreshBodywornMetaDataTimelineIcons();
                    break;
            }
        }
    }
}
