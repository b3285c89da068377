/*
 * Drives a recording's redaction toolbar. Its commands add, remove, resize and recolour bounding
 * boxes, set or clear end points and change the background effect, and each one forwards to the
 * redaction controller service with the current stream's redaction controller. It keeps the
 * view-bound multi-selection list and the configuration's single selected box in step in both
 * directions. It also follows the selected box and its key frames so the end-point button text
 * stays current. OnLoaded subscribes to the services and starts a background metadata check, and
 * OnUnloaded detaches those handlers and cancels that work. Metadata search results arrive as
 * partial events that create or extend boxes keyed by object id, and when the search ends the
 * first imported box is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.MediaEngine.Redaction;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.Controls.Streaming.Playback.General;
using Client.Recordings.Data;
using Client.Recordings.Scrubbing;
using Client.Recordings.VideoRedaction.Private.Metadata;
using WindowsClientApi.Common;
using WindowsClientApi.VideoSourceHandling.Metadata;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Telvonex.MediaEngine.Redaction.Data;
using WindowsClientApi.Video.Metadata;
using MaskingEffect = WindowsClientApi.Video.Recording.MaskingEffect;

namespace Client.Recordings.VideoRedaction.Private.Toolbar
{
    public class VideoRedactionToolbarViewModel : ViewModelBase
    {
        /// <summary>
        /// Effects offered for the background. Unlike the box list it has no None entry, so the
        /// background picker cannot choose None.
        /// </summary>
        public IConcurrentObservableCollection<MaskingEffect> BackgroundMaskingEffects { get; } = new ConcurrentObservableCollection<MaskingEffect>()
        {
            MaskingEffect.Blur,
            MaskingEffect.Pixelate,
            MaskingEffect.Blackout
        };

        /// <summary>
        /// Effects offered for an individual box, including None. Boxes created from metadata
        /// results start with None.
        /// </summary>
        public IConcurrentObservableCollection<MaskingEffect> BoundingBoxMaskingEffects { get; } = new ConcurrentObservableCollection<MaskingEffect>()
        {
            MaskingEffect.Blur,
            MaskingEffect.Pixelate,
            MaskingEffect.Blackout,
            MaskingEffect.None
        };

        private readonly RedactionControllerService redactionControllerService;
        private readonly GeneralPlaybackModule generalPlaybackModule;
        private readonly IAggregatedScrubbingService scrubbingService;
        private readonly IMetadataVideoRedactionService metadataVideoRedactionService;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// The search interval uses recordingEnd and falls back to recordingEndDate when it is
        /// null. The position range checks compare against recordingEnd directly, and a lifted
        /// comparison with null is false, so with no end only the start bound rejects a position.
        /// </summary>
        private readonly DateTime recordingStart;
        private readonly DateTime? recordingEnd;
        private readonly DateTime recordingEndDate;

        /// <summary>
        /// Set only by scrubbing events for this TabId. While it is true, the position checks read
        /// the timeline position instead of the stream controller position.
        /// </summary>
        private bool isScrubbing;

        /// <summary>
        /// The box whose PropertyChanged and key-frame handlers are currently attached, kept so
        /// they can be detached when the selection moves to another box.
        /// </summary>
        private BoundingBoxModel lastSelectedBoundingBox;
        /// <summary>
        /// Shared by the load-time metadata check and metadata searches. Cancelling, finishing and
        /// restarting a search each cancel, dispose and null it.
        /// </summary>
        private CancellationTokenSource cts;

        public VideoRedactionToolbarViewModel(
            RedactionControllerService redactionControllerService,
            GeneralPlaybackModule generalPlaybackModule,
            ExportRequestModel recording,
            IAggregatedScrubbingService scrubbingService,
            IMetadataVideoRedactionService metadataVideoRedactionService,
            IViewService viewService,
            IDispatcherService dispatcherService)
        {
            this.redactionControllerService = redactionControllerService;
            this.generalPlaybackModule = generalPlaybackModule;
            this.scrubbingService = scrubbingService;
            this.metadataVideoRedactionService = metadataVideoRedactionService;
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;

            recordingStart = recording.Start;
            recordingEnd = recording.End;
            recordingEndDate = recording.EndDate;

            SelectedBoundingBoxes = new ObservableCollection<object>();
            // The configuration object comes from the recording, so boxes, the selected box and
            // the metadata dictionary are all read and written on that shared instance.
            VideoRedactionConfiguration = recording.VideoRedactionConfiguration;

            AddBoundingBoxCommand = new RelayCommand(AddBoundingBox, CanAddBoundingBox);
            EndPointCommand = new RelayCommand(ChangeEndPoint, CanSetPoint);
            RemoveBoundingBoxesCommand = new RelayCommand(RemoveBoundingBoxes);
            ChangeBoundingBoxesFillCommand = new RelayCommand(ChangeBoundingBoxesFill);
            PixelateAllButSelectedBoundingBoxesCommand = new RelayCommand(PixelateAllButSelectedBoundingBoxes);
            // Assigning through the property setter pushes the configuration's effect to the
            // service at construction, passing whatever RedactionController yields at that moment,
            // which may be null.
            BackgroundMaskingEffect = recording.VideoRedactionConfiguration.BackgroundMaskingEffect;
            IncreaseSizeCommand = new RelayCommand(IncreaseSize);
            DecreaseSizeCommand = new RelayCommand(DecreaseSize);
            RemoveAllBoundingBoxesCommand = new RelayCommand(RemoveAllBoundingBoxes);
            LoadBoundingBoxesFromMetadataCommand = new RelayCommand(LoadBoundingBoxesFromMetadata);
            CancelMetadataSearchCommand = new RelayCommand(CancelMetadataSearch);

            // Can-execute requires a selected box with a StartPosition, which guards the .Value
            // read in the execute delegate.
            GotoFirstKeyFrameCommand = new RelayCommand(() => generalPlaybackModule.GoToPosition(VideoRedactionConfiguration.SelectedBoundingBox.StartPosition.Value), () => VideoRedactionConfiguration.SelectedBoundingBox is not null && VideoRedactionConfiguration.SelectedBoundingBox.StartPosition is not null);
            IsSearchingMetadata = false;
        }
        public bool HasMetadata { get => Get<bool>(); set => Set(value); }
        public bool IsSearchingMetadata { get => Get<bool>(); set => Set(value); }
        public VideoRedactionConfiguration VideoRedactionConfiguration { get => Get<VideoRedactionConfiguration>(); set => Set(value); }
        public Guid TabId { get => Get<Guid>(); set => Set(value); }
        public ObservableCollection<object> SelectedBoundingBoxes { get => Get<ObservableCollection<object>>(); set => Set(value); }
        /// <summary>
        /// Setting this applies the effect to every selected box. The handlers that mirror a box's
        /// effect back call Set with the property name instead, so they bypass this setter and do
        /// not reapply the effect.
        /// </summary>
        public MaskingEffect SelectedMaskingEffect { get => Get<MaskingEffect>(); set { Set(value); ChangeBoundingBoxesFill(value); } }
        /// <summary>
        /// Recomputed on each read. The position, selection and key-frame handlers raise change
        /// notifications for it, because nothing stores its value.
        /// </summary>
        public string EndPointButtonText => CanRemoveEndPoint() ? Properties.Resources.VideoRedactionToolbar_RemoveEnd : Properties.Resources.VideoRedactionToolbar_SetEnd;
        public MaskingEffect BackgroundMaskingEffect
        {
            get => Get<MaskingEffect>();
            set
            {
                // The service is called before the value is stored, so it runs even when the value
                // is unchanged. Changes coming from the configuration use Set by name and skip
                // this call.
                redactionControllerService.SetBackgroundMaskingEffect(RedactionController, value, this.VideoRedactionConfiguration);
                Set(value);
            }
        }
        public ICommand AddBoundingBoxCommand { get; }
        public ICommand EndPointCommand { get; }
        public ICommand RemoveBoundingBoxesCommand { get; }

        public ICommand ChangeBoundingBoxesFillCommand { get; }

        public ICommand PixelateAllButSelectedBoundingBoxesCommand { get; }

        public ICommand IncreaseSizeCommand { get; }

        public ICommand DecreaseSizeCommand { get; }

        public ICommand RemoveAllBoundingBoxesCommand { get; }

        public ICommand LoadBoundingBoxesFromMetadataCommand { get; }

        public ICommand CancelMetadataSearchCommand { get; }

        public ICommand GotoFirstKeyFrameCommand { get; }

        /// <summary>
        /// Used as the time for adding boxes and for setting or removing end points, and outside
        /// scrubbing or jumping also for the end-point checks.
        /// </summary>
        public DateTime StreamControllerPosition => generalPlaybackModule.GetStreamControllerPosition();

        /// <summary>
        /// Null when the playback module, its stream controller or its redaction controller is
        /// missing. Commands pass the value on as it is, and only adding a box is disabled by a
        /// null.
        /// </summary>
        private IRedactionController RedactionController => generalPlaybackModule?.StreamController?.RedactionController;

        public override void OnLoaded()
        {
            metadataVideoRedactionService.IsSearchingChanged += OnMetadataIsSearchingChanged;
            metadataVideoRedactionService.ResultAdded += OnMetadataResultsAdded;

            SelectedBoundingBoxes.CollectionChanged += OnSelectedBoundingBoxesCollectionChanged;
            VideoRedactionConfiguration.PropertyChanged += OnVideoRedactionConfigurationPropertyChanged;
            // Replays a SelectedBoundingBox change so that a box already selected at load is
            // copied into SelectedBoundingBoxes and gets its handlers attached.
            OnVideoRedactionConfigurationPropertyChanged(this, new PropertyChangedEventArgs("SelectedBoundingBox"));
            generalPlaybackModule.TimelineViewModel.PropertyChanged += OnTimelinePropertyChanged;
            scrubbingService.ScrubbingStateChanged += OnScrubbingStateChanged;

            cts = new CancellationTokenSource();
            var ct = cts.Token;

            // Runs the check on a worker thread and blocks that thread on Result. HasMetadata is
            // assigned only when the camera has an Id, otherwise it keeps its current value.
            Task.Run(() =>
            {
                if (VideoRedactionConfiguration.Camera.Id.HasValue)
                    HasMetadata = metadataVideoRedactionService.HasMetadataAsync(new IdDto(VideoRedactionConfiguration.Camera.ServerId.Value, VideoRedactionConfiguration.Camera.Id.Value), new SearchIntervalDto(recordingStart, recordingEnd ?? recordingEndDate), ct).Result;
            }, ct);
        }

        /// <summary>
        /// Reverses the OnLoaded subscriptions and the selected-box handlers so a later OnLoaded
        /// starts from a clean state.
        /// </summary>
        public override void OnUnloaded()
        {
            metadataVideoRedactionService.IsSearchingChanged -= OnMetadataIsSearchingChanged;
            metadataVideoRedactionService.ResultAdded -= OnMetadataResultsAdded;

            VideoRedactionConfiguration.PropertyChanged -= OnVideoRedactionConfigurationPropertyChanged;
            if (VideoRedactionConfiguration.SelectedBoundingBox != null)
            {
                // lastSelectedBoundingBox equals the selected box after every configuration
                // handler run, so detaching here covers it before it is cleared below.
                VideoRedactionConfiguration.SelectedBoundingBox.PropertyChanged -= OnSelectedBoundingBoxPropertyChanged;
                VideoRedactionConfiguration.SelectedBoundingBox.KeyFrames.CollectionChanged -= OnKeyFrameCollectionChanged;

                foreach (var keyFrame in VideoRedactionConfiguration.SelectedBoundingBox.KeyFrames)
                {
                    keyFrame.PropertyChanged -= OnKeyFramePropertyChanged;
                }
            }

            lastSelectedBoundingBox = null;
            generalPlaybackModule.TimelineViewModel.PropertyChanged -= OnTimelinePropertyChanged;

            scrubbingService.ScrubbingStateChanged -= OnScrubbingStateChanged;
            isScrubbing = false;

            // The null-conditional calls after this guard are redundant but harmless; the guard
            // only makes the method return early when no source exists.
            if (cts is null) return;
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        private void OnScrubbingStateChanged(object sender, ScrubbingStateEventArgs e)
        {
            // Scrubbing events for other tabs are ignored, so the flag reflects only this tab's
            // timeline.
            if (e.TabId != TabId) return;
            isScrubbing = e.IsScrubbing;
        }
        private void OnTimelinePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only position changes matter. Requerying makes WPF re-evaluate every command's
            // CanExecute, and the end-point button depends on the new position.
            if (e.PropertyName != nameof(generalPlaybackModule.TimelineViewModel.Position)) return;
            CommandManager.InvalidateRequerySuggested();
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndPointButtonText)));
        }

        private void OnSelectedBoundingBoxesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The list is bound to the view, so it is read on the UI thread. Only a single
            // selection is copied to the configuration; with zero or several boxes selected, the
            // configuration keeps its previous selected box.
            var hasBox = dispatcherService.DispatchOnUIThread(() => SelectedBoundingBoxes.Count == 1);
            if (!hasBox) return;
            var selectedBox = dispatcherService.DispatchOnUIThread(() => SelectedBoundingBoxes?.FirstOrDefault() as BoundingBoxModel);
            // This check stops a loop. The assignment raises PropertyChanged, that calls
            // SetSelectedBoundingBoxes, and SetSelectedBoundingBoxes finds the same single box and
            // leaves the list unchanged.
            if (VideoRedactionConfiguration.SelectedBoundingBox != selectedBox)
            {
                VideoRedactionConfiguration.SelectedBoundingBox = selectedBox;
            }
        }

        /// <summary>
        /// Reacts to only two configuration properties: the background effect, which is mirrored,
        /// and the selected box, which is synced to the list and has its handlers moved over.
        /// </summary>
        private void OnVideoRedactionConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(VideoRedactionConfiguration.SelectedBoundingBox) && e.PropertyName != nameof(VideoRedactionConfiguration.BackgroundMaskingEffect))
                return;

            if (e.PropertyName == nameof(VideoRedactionConfiguration.BackgroundMaskingEffect))
            {
                // Set by name updates the stored value and raises the notification without running
                // the setter, so the service is not called back.
                Set(VideoRedactionConfiguration.BackgroundMaskingEffect, nameof(BackgroundMaskingEffect));
                return;
            }


            SetSelectedBoundingBoxes();

            if (VideoRedactionConfiguration.SelectedBoundingBox != null)
            {
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndPointButtonText)));
                Set(VideoRedactionConfiguration.SelectedBoundingBox.MaskingEffect, nameof(SelectedMaskingEffect));

                // New handlers are attached before the old box's are removed. When the same box is
                // reported again, each handler is added and then removed once, which leaves
                // exactly one subscription.
                VideoRedactionConfiguration.SelectedBoundingBox.PropertyChanged += OnSelectedBoundingBoxPropertyChanged;
                VideoRedactionConfiguration.SelectedBoundingBox.KeyFrames.CollectionChanged += OnKeyFrameCollectionChanged;
                foreach (var keyFrame in VideoRedactionConfiguration.SelectedBoundingBox.KeyFrames)
                {
                    keyFrame.PropertyChanged += OnKeyFramePropertyChanged;
                }
            }
            if(lastSelectedBoundingBox != null)
            {
                lastSelectedBoundingBox.PropertyChanged -= OnSelectedBoundingBoxPropertyChanged;
                lastSelectedBoundingBox.KeyFrames.CollectionChanged -= OnKeyFrameCollectionChanged;
                foreach (var keyFrame in lastSelectedBoundingBox.KeyFrames)
                {
                    keyFrame.PropertyChanged -= OnKeyFramePropertyChanged;
                }
            }
            // Remembers the box now hooked so the next selection change can detach from it.
            lastSelectedBoundingBox = VideoRedactionConfiguration.SelectedBoundingBox;
        }

        /// <summary>
        /// Makes the bound list match the configuration's selected box. With one entry that is the
        /// same object, nothing changes. With one different entry, the list is cleared and the new
        /// box is added if it is not null. With zero entries the box is added. With three entries
        /// all are cleared and only the new box remains, so a multi-selection collapses.
        /// </summary>
        private void SetSelectedBoundingBoxes()
        {
            var newSelectedBoundingBox = VideoRedactionConfiguration.SelectedBoundingBox;
            dispatcherService.DispatchOnUIThread(() =>
            {
                var selectedBoundingBoxesCount = SelectedBoundingBoxes.Count;
                switch (selectedBoundingBoxesCount)
                {
                    case 1 when ReferenceEquals(SelectedBoundingBoxes.FirstOrDefault() as BoundingBoxModel, newSelectedBoundingBox):
                        break;
                    case 1:
                        {
                            SelectedBoundingBoxes.Clear();
                            if (newSelectedBoundingBox is not null) SelectedBoundingBoxes.Add(newSelectedBoundingBox);
                            break;
                        }
                    default:
                        if (selectedBoundingBoxesCount != 0) SelectedBoundingBoxes.Clear();
                        if (newSelectedBoundingBox is not null) SelectedBoundingBoxes.Add(newSelectedBoundingBox);
                        break;
                }
            });
        }

        private void OnSelectedBoundingBoxPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors an effect change made on the box itself into the picker without reapplying
            // it to the selection.
            if (e.PropertyName == nameof(VideoRedactionConfiguration.SelectedBoundingBox.MaskingEffect))
                Set(VideoRedactionConfiguration.SelectedBoundingBox.MaskingEffect, nameof(SelectedMaskingEffect));
        }

        private void OnKeyFrameCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps exactly one IsEndPoint listener on each key frame of the selected box as
            // frames are added or removed.
            if (e.OldItems != null)
            {
                foreach (KeyFrame keyFrame in e.OldItems.Cast<KeyFrame>())
                {
                    keyFrame.PropertyChanged -= OnKeyFramePropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (KeyFrame keyFrame in e.NewItems.Cast<KeyFrame>())
                {
                    keyFrame.PropertyChanged += OnKeyFramePropertyChanged;
                }
            }
        }

        private void OnKeyFramePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changing a frame's end-point flag can switch the button between Set and Remove.
            if (e.PropertyName == nameof(KeyFrame.IsEndPoint))
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndPointButtonText)));
        }

        private bool CanSetEndPoint()
        {
            // During scrubbing or a timeline jump the timeline's position is checked instead of
            // the stream controller's. Positions before the recording start, or after a non-null
            // end, are rejected before the service is asked.
            var position = isScrubbing || generalPlaybackModule.TimelineViewModel.IsJumping ? generalPlaybackModule.TimelineViewModel.Position : StreamControllerPosition;
            if (position < recordingStart || position > recordingEnd)
                return false;

            return redactionControllerService.CanSetEndPoint(VideoRedactionConfiguration.SelectedBoundingBox, position);
        }

        private bool CanRemoveEndPoint()
        {
            var position = isScrubbing || generalPlaybackModule.TimelineViewModel.IsJumping ? generalPlaybackModule.TimelineViewModel.Position : StreamControllerPosition;
            if (position < recordingStart || position > recordingEnd)
                return false;

            return redactionControllerService.CanRemoveEndPoint(VideoRedactionConfiguration.SelectedBoundingBox, position);
        }

        /// <summary>
        /// Enables the end-point command only for exactly one selected box and only when either
        /// setting or removing an end point is allowed at the current position.
        /// </summary>
        private bool CanSetPoint()
        {
            if (dispatcherService.DispatchOnUIThread(() => SelectedBoundingBoxes.Count) != 1) return false;
            var position = isScrubbing || generalPlaybackModule.TimelineViewModel.IsJumping ? generalPlaybackModule.TimelineViewModel.Position : StreamControllerPosition;
            if (position < recordingStart || position > recordingEnd)
                return false;

            return redactionControllerService.CanSetEndPoint(VideoRedactionConfiguration.SelectedBoundingBox, position) || redactionControllerService.CanRemoveEndPoint(VideoRedactionConfiguration.SelectedBoundingBox, position);
        }
        /// <summary>
        /// Adding a box needs only a redaction controller; a missing selection is handled in
        /// AddBoundingBox.
        /// </summary>
        private bool CanAddBoundingBox() => RedactionController is not null;

        /// <summary>
        /// Stops the search token. Boxes that were already imported remain, and the first entry the
        /// dictionary enumerates becomes the selection before the frame is redrawn.
        /// </summary>
        private void CancelMetadataSearch()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            if (!VideoRedactionConfiguration.MetadataBoundingBoxDictionary.Any())
                return;

            VideoRedactionConfiguration.SelectedBoundingBox = VideoRedactionConfiguration.MetadataBoundingBoxDictionary.FirstOrDefault().Value;
            RedactionController.RedrawFrame();
        }

        private void LoadBoundingBoxesFromMetadata()
        {
            // The timeline limits are only checked for presence. The search interval is built from
            // the recording start and end.
            if (!generalPlaybackModule.TimelineViewModel.LimitStart.HasValue ||
                !generalPlaybackModule.TimelineViewModel.LimitEnd.HasValue ||
                !VideoRedactionConfiguration.Camera.Id.HasValue)
                return;

            // Any earlier search or load-time check is cancelled first, so if the user answers No
            // below, no search is left running.
            if (cts is not null)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = null;
            }

            // A re-import replaces the previous import only after the user confirms. On Yes, all
            // previously imported boxes are removed before searching again.
            if (VideoRedactionConfiguration.MetadataBoundingBoxDictionary.Any())
            {
                if (viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.ReplaceImportedBoundingBoxes, Properties.Resources.Import_BoundingBoxes, MessageBoxButton.YesNo, MessageBoxImage.Warning, Common.Telemetering.UserInteractionTelemetryResources.ReplaceImportedBoundingBoxes) != MessageBoxResult.Yes)
                    return;

                redactionControllerService.RemoveBoundingBoxes(this, RedactionController, VideoRedactionConfiguration.MetadataBoundingBoxDictionary.Values, VideoRedactionConfiguration, true);
            }

            cts = new CancellationTokenSource();
            var ct = cts.Token;

            // Set before starting so partial results are accepted. The returned task is not
            // awaited, and progress and completion come back through the service's events.
            IsSearchingMetadata = true;
            metadataVideoRedactionService.SearchAsync(new IdDto(VideoRedactionConfiguration.Camera.ServerId.Value, VideoRedactionConfiguration.Camera.Id.Value), new SearchIntervalDto(recordingStart, recordingEnd ?? recordingEndDate), ct);
        }

        private void OnMetadataIsSearchingChanged(object sender, EventArgs e)
        {
            // Mirrors the service flag. Only the change to not searching continues and ends the
            // search.
            IsSearchingMetadata = metadataVideoRedactionService.IsSearching;
            if (IsSearchingMetadata)
                return;

            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            // An empty dictionary after a finished search shows a warning and leaves the current
            // selection unchanged.
            if (!VideoRedactionConfiguration.MetadataBoundingBoxDictionary.Any())
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.NoBoundingBoxesFoundInAnalytics, Properties.Resources.NoBoundingBoxesFound, MessageBoxButton.OK, MessageBoxImage.Warning, Common.Telemetering.UserInteractionTelemetryResources.NoBoundingBoxesFound);
                return;
            }

            // Same finishing step as cancelling: select the first imported box and redraw the
            // frame so it shows.
            VideoRedactionConfiguration.SelectedBoundingBox = VideoRedactionConfiguration.MetadataBoundingBoxDictionary.FirstOrDefault().Value;
            RedactionController.RedrawFrame();
        }

        private void OnMetadataResultsAdded(object sender, Telvonex.Core.Threading.EventArgs<MetadataVideoRedactionPartialResultDto> e)
        {
            // Results that arrive after a cancel or after the search ended are dropped, because
            // IsSearchingMetadata is false by then.
            if (e.Data is null || !IsSearchingMetadata)
                return;

            foreach (var prediction in e.Data.MetadataBoundingBoxes)
            {
                // Detector edges appear to run from -1 to 1 and are mapped to 0..1 with the
                // vertical telvonex flipped. Min/Max make the result independent of which edge is
                // reported first. For example, Left -0.5 and Right 0.5 give left 0.25, right 0.75
                // and width 0.5. Top 0.5 and Bottom -0.5 give bottom 0.25, top 0.75 and height
                // 0.5.
                var left = (Math.Min(prediction.Left, prediction.Right) + 1) * 0.5d;
                var right = (Math.Max(prediction.Left, prediction.Right) + 1) * 0.5d;
                var bottom = 1 - (Math.Max(prediction.Top, prediction.Bottom) + 1) * 0.5d;
                var top = 1 - (Math.Min(prediction.Top, prediction.Bottom) + 1) * 0.5d;
                var size = new Size(right - left, top - bottom);
                // Location is the lower-left corner (left, bottom). With the example above, that
                // gives the point (0.25, 0.25) and a size of 0.5 by 0.5.
                var location = new Point(left, bottom);

                // The first sighting of an object id creates a box with effect None at the frame
                // time and sets an end point at that same time. Later sightings add or update a
                // key frame on the same box.
                if (!this.VideoRedactionConfiguration.MetadataBoundingBoxDictionary.TryGetValue(prediction.ObjectId, out var metadataBoundingBox))
                {
                    metadataBoundingBox = redactionControllerService.AddBoundingBox(RedactionController, MaskingEffect.None, this.VideoRedactionConfiguration, e.Data.FrameTimeStamp, location, size);
                    // A failed add returns from the handler, so the remaining predictions in this
                    // batch are skipped as well.
                    if (metadataBoundingBox is null) return;
                    redactionControllerService.SetEndPoint(this, RedactionController, metadataBoundingBox, this.VideoRedactionConfiguration, e.Data.FrameTimeStamp);

                    // TryAdd leaves an existing entry for the same id in place.
                    this.VideoRedactionConfiguration.MetadataBoundingBoxDictionary.TryAdd(prediction.ObjectId, metadataBoundingBox);
                }
                else
                {
                    redactionControllerService.AddOrUpdateKeyFrame(RedactionController, metadataBoundingBox, this.VideoRedactionConfiguration, e.Data.FrameTimeStamp, location, size);
                }
            }
        }

        private void RemoveAllBoundingBoxes()
        {
            redactionControllerService.TryRemoveAllBoundingBoxes(this, RedactionController, this.VideoRedactionConfiguration);
        }

        private void AddBoundingBox()
        {
            // Defaults to Blur. A selected box's effect is copied. With no selection and a blurred
            // background a new box gets Pixelate, and with a Pixelate or Blackout background it
            // gets Blur.
            var maskingEffect = MaskingEffect.Blur;

            if (VideoRedactionConfiguration.SelectedBoundingBox != null)
            {
                maskingEffect = VideoRedactionConfiguration.SelectedBoundingBox.MaskingEffect;
            }
            else if (BackgroundMaskingEffect == MaskingEffect.Blur)
            {
                maskingEffect = MaskingEffect.Pixelate;
            }
            redactionControllerService.AddBoundingBox(RedactionController, maskingEffect, this.VideoRedactionConfiguration, StreamControllerPosition);
        }

        private void ChangeEndPoint()
        {
            // Acts only when exactly one box is selected. Removal is tried first, so an existing
            // end point at this position is cleared instead of set. The service gets the stream
            // controller position even when the checks used the timeline position.
            if (dispatcherService.DispatchOnUIThread(() => SelectedBoundingBoxes.Count) != 1) return;
            if (CanRemoveEndPoint())
                redactionControllerService.RemoveEndPoint(RedactionController, VideoRedactionConfiguration.SelectedBoundingBox, StreamControllerPosition);
            else if (CanSetEndPoint())
                redactionControllerService.SetEndPoint(this, RedactionController, VideoRedactionConfiguration.SelectedBoundingBox, this.VideoRedactionConfiguration, StreamControllerPosition);
        }

        private IEnumerable<BoundingBoxModel> GetSelectedBoundingBoxes()
        {
            // The returned sequence is deferred. It filters SelectedBoundingBoxes each time it is
            // enumerated, and that happens after the dispatcher call has returned.
            return dispatcherService.DispatchOnUIThread(() => SelectedBoundingBoxes.Where(b => b is BoundingBoxModel).Cast<BoundingBoxModel>());
        }

        private void RemoveBoundingBoxes()
        {
            redactionControllerService.RemoveBoundingBoxes(this, RedactionController, GetSelectedBoundingBoxes(), this.VideoRedactionConfiguration);
        }

        private void ChangeBoundingBoxesFill(object fill)
        {
            // Parameters that are not a MaskingEffect are ignored, so a command invoked without an
            // effect does nothing.
            if (fill is MaskingEffect maskingEffect)
            {
                var boundingBoxes = GetSelectedBoundingBoxes();
                redactionControllerService.UpdateBoundingBoxesMaskingEffects(RedactionController, boundingBoxes, maskingEffect);
            }
        }

        private void PixelateAllButSelectedBoundingBoxes()
        {
            // Sets a pixelated background, pixelates every unselected box and blurs the selected
            // ones. The Contains check enumerates the deferred selection once for each box.
            redactionControllerService.SetBackgroundMaskingEffect(RedactionController, MaskingEffect.Pixelate, this.VideoRedactionConfiguration);
            var selectedBoundingBoxes = GetSelectedBoundingBoxes();
            redactionControllerService.UpdateBoundingBoxesMaskingEffects(RedactionController, VideoRedactionConfiguration.BoundingBoxes.Where(b => !selectedBoundingBoxes.Contains(b)), MaskingEffect.Pixelate);
            redactionControllerService.UpdateBoundingBoxesMaskingEffects(RedactionController, selectedBoundingBoxes, MaskingEffect.Blur);
        }

        private void IncreaseSize()
        {
            // Each selected box is resized by the service. With no selection, an empty sequence is
            // passed.
            redactionControllerService.IncreaseBoundingBoxesSizes(RedactionController, GetSelectedBoundingBoxes());
        }

        private void DecreaseSize()
        {
            // Mirror of IncreaseSize for shrinking the selected boxes.
            redactionControllerService.DecreaseBoundingBoxesSizes(RedactionController, GetSelectedBoundingBoxes());
        }
    }
}
