/*
 * Supplies the playback timeline with icons for the bodyworn metadata of the cameras it shows, and
 * lets the user jump to one of them. Register loads the icons and subscribes to the timeline's
 * camera and property changes; each change cancels the previous load and queues a new one through
 * the throttler. A load fetches the metadata for all cameras, maps each result through the
 * injected factory, and replaces Icons only when the list differs. GoToCommand moves the streams
 * and the timeline to an icon's position. Unregister removes the subscriptions and cancels any
 * pending load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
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
using WindowsClientApi.Common;
using WindowsClientApi.Video.Bodyworn;
using System.Threading.Tasks;
using IdDto = WindowsClientApi.Common.IdDto;

namespace Client.Views.Navigation.Playback.Private.BodywornMetadata
{
    internal class BodywornMetadataControlViewModel : ViewModelBase, IBodywornMetadataControlViewModel, ITimelineModule
    {
        private readonly IDispatcherService dispatcherService;
        private readonly Func<BodywornMetadataInfoDto, BodywornMetadataInfo> bwmProvider;
        private readonly IBodywornMetadataSearchFacade bodywornMetadataSearchFacade;
        private readonly TaskThrottler throttler = new TaskThrottler(1);
        /// <summary>
        /// This is the token source of the latest refresh; it is replaced on every refresh so that
        /// earlier loads see cancellation, and it is disposed in Unregister.
        /// </summary>
        private System.Threading.CancellationTokenSource cts;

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
            // Maps the filter key of bodyworn metadata to its localized display name.
            FilterTypes = new Dictionary<string, string>
            {
                { BodywornMetadataInfo.FilterKey, Resources.Filter_BodywornMetadata }
            };
            // The command uses its parameter when that is a BodywornMetadataInfo, and otherwise
            // the single selected item. It can run only in those two cases, so with two items
            // selected and no parameter it is disabled.
            GoToCommand = new RelayCommand(
                o => GoToBodywornRecording(o as BodywornMetadataInfo ?? SelectedItems.FirstOrDefault() as BodywornMetadataInfo), 
                o => o is BodywornMetadataInfo || SelectedItems.Count == 1);
        }

        public System.Windows.Input.ICommand GoToCommand { get; }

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
        /// This is set during a jump and cleared later through the dispatcher at ContextIdle
        /// priority, not at the end of the jump.
        /// </summary>
        public bool IsJumping { get; private set; }

        /// <summary>
        /// TimelineViewModel must be set before this is called; the first load starts before the
        /// subscriptions are made.
        /// </summary>
        public void Register()
        {
            RefreshBodywornMetaDataTimelineIcons();
            TimelineViewModel.CamerasChanged += OnCamerasChanged;
            TimelineViewModel.PropertyChanged += TimelineViewModelOnPropertyChanged;
        }

        public void Unregister()
        {
            TimelineViewModel.CamerasChanged -= OnCamerasChanged;
            TimelineViewModel.PropertyChanged -= TimelineViewModelOnPropertyChanged;
            // Cancelling only stops a load at its next token check, so a load that is already past
            // its last check still writes Icons.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        private void RefreshBodywornMetaDataTimelineIcons()
        {
            // The previous source is cancelled and disposed before it is replaced, so an older
            // queued or running load stops at its next check.
            cts?.Cancel();
            cts?.Dispose();
            cts = new System.Threading.CancellationTokenSource();
            var ct = cts.Token;
            // Passing the token to Task.Run also keeps the work from starting if it is cancelled
            // before it is scheduled; the body checks the token again once it runs.
            throttler.Run(() => Task.Run(async () =>
            {
                if (ct.IsCancellationRequested)
                    return;
                await RefreshBodywornMetaDataTimelineIconsInternalAsync(ct);
            }, ct)).FailOnFaulted();
        }

        private async System.Threading.Tasks.Task RefreshBodywornMetaDataTimelineIconsInternalAsync(System.Threading.CancellationToken ct)
        {
            // Null entries are dropped; when no cameras remain, the icons are cleared and the
            // indicator is hidden without any fetch.
            var cameras = TimelineViewModel.Cameras?.Where(camera => camera != null).ToList();
            if (cameras == null || !cameras.Any())
            {
                Icons.Clear();
                ShowBodywornMetadataIcon = false;
                return;
            }

            if (ct.IsCancellationRequested)
                return;

            try
            {
                // A single request covers all cameras, and each camera is identified by its server
                // GUID and its camera id.
                var bwms = await bodywornMetadataSearchFacade.GetBodywornMetadataAsync(
                    cameras.Select(camera => new IdDto((Guid)camera.ServerId, camera.Id.Value)).ToList(), ct);

                if (ct.IsCancellationRequested)
                    return;

                var newIcons = bwms.Select(bwm => bwmProvider(bwm)).ToList();

                // When the mapped icons equal the current ones item by item, Icons is left as it
                // is, which avoids a clear and refill with their change notifications.
                if (Icons.SequenceEqual(newIcons))
                    return;

                Icons.Clear();
                Icons.AddRange(newIcons);

                // The indicator is shown only when at least one icon exists.
                ShowBodywornMetadataIcon = Icons.Any();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Non-fatal failures are only logged, and Icons keeps its previous content.
                Log.Warn(
                    "Exception occured in get bodyworn metadata for recording export: {0}", e);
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
                // The streams and the timeline are moved to the same UTC position.
                IsJumping = true;
                StreamControllers.UtcPosition = bodywornMetadata.Position;
                TimelineViewModel.Position = bodywornMetadata.Position;

                // With one camera or none there is nothing to select. Otherwise the selection is
                // cleared first, then set to the camera whose id matches the metadata; if no
                // camera matches, the selection stays cleared.
                if (TimelineViewModel.Cameras?.Count() > 1)
                {
                    var camera = TimelineViewModel.Cameras.FirstOrDefault(c => (DbId)new CameraId(c) == (DbId)bodywornMetadata.CameraId);
                    Log.Info("Selecting camera of the bodyworn recording: {0}", camera);
                    TimelineViewModel.SelectCamera(null);
                    TimelineViewModel.SelectCamera(camera);
                }

            }
            finally
            {
                // The reset runs in finally, so it also happens when the jump throws, and it is
                // queued at ContextIdle so that IsJumping stays true until the UI thread has
                // worked through higher-priority pending work.
                dispatcherService.BeginDispatchOnUIThread(() => IsJumping = false, System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        private void TimelineViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Cameras and EndDate trigger a reload; changes to any other property
            // are ignored.
            switch (e.PropertyName)
            {
                case nameof(TimelineViewModel.Cameras):
                case nameof(TimelineViewModel.EndDate):
                    RefreshBodywornMetaDataTimelineIcons();
                    break;
            }
        }
    }
}
