/*
 * Drives the video redaction overlay for one playback tab by forwarding bounding-box and keyframe
 * edits to redactionControllerService, together with the stream controller's redaction controller.
 * OnLoaded hooks the configuration, the timeline, the selected box and the scrubbing service.
 * OnUnloaded must undo each of those hooks and stop the sync loop. While neither scrubbing nor
 * jumping, a background loop polls every 5 ms to move the boxes to the stream position and to
 * sample keyframes for a box being dragged. During scrubbing, box positions come from the
 * scrubbing frames instead, and a timeline jump pauses the loop until it ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using Telvonex.Core;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Redaction;
using Telvonex.UI.Mvvm;
using Client.Common.Snapshots;
using Client.Common.UI.Controls.Streaming.Playback.General;
using Client.Recordings.Scrubbing;

namespace Client.Recordings.VideoRedaction.Private.Overlay
{
    public class VideoRedactionOverlayViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Every edit goes through this service, paired with RedactionController, which may be null
        /// when no stream controller exists.
        /// </summary>
        private readonly RedactionControllerService redactionControllerService;
        private readonly IAggregatedScrubbingService scrubbingService;
        /// <summary>
        /// Returned by Register in OnLoaded and handed back to Unregister in OnUnloaded.
        /// </summary>
        private Guid scrubbingKey;
        /// <summary>
        /// Set only from scrubbing events for this tab. While true, the sync loop skips its work
        /// and scrubbing frames drive box positions.
        /// </summary>
        private bool isScrubbing;
        /// <summary>
        /// Last position pushed to UpdateBoundingBoxPositions.
        /// UpdateBoundingBoxFromStreamController compares against it to skip unforced repeats.
        /// </summary>
        private DateTime lastPosition;

        /// <summary>
        /// With 5 samples per second, KeyFrameSampleDistance below works out to 1000 / 5 = 200 ms
        /// between dragged keyframes.
        /// </summary>
        private static readonly int KeyFrameSampleFrequency = 5;

        // Limit sampling to KeyFrameSampleFrequency times / sec
        // Yeah, I know the rounding isn't quite perfect, but it's fine
        private static readonly int KeyFrameSampleDistance = 1000 / KeyFrameSampleFrequency;
        /// <summary>
        /// Owns the running sync loop's token. It is replaced by StartSyncBoundingBoxPosition and
        /// cancelled and cleared by StopSyncBoundingBoxPosition.
        /// </summary>
        private CancellationTokenSource? cts;
        /// <summary>
        /// Position of the last keyframe sampled during a drag. It is null between drags, is seeded
        /// on the first drag call, and is cleared when IsDragging turns false.
        /// </summary>
        private DateTime? lastStreamControllerPosition = null;
        /// <summary>
        /// One tick past the last sampled position while playing, kept until the next sample or the
        /// end of the drag removes it.
        /// </summary>
        private DateTime? temporaryKeyFramePosition = null;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Of the commands built here, only the two end-frame commands have can-execute predicates,
        /// and both take the target DateTime as their parameter.
        /// </summary>
        public VideoRedactionOverlayViewModel(RedactionControllerService redactionControllerService, IAggregatedScrubbingService scrubbingService, GeneralPlaybackModule playbackModule, VideoRedactionConfiguration videoRedactionConfiguration)
        {
            this.redactionControllerService = redactionControllerService;
            this.scrubbingService = scrubbingService;
            VideoRedactionConfiguration = videoRedactionConfiguration;
            PlaybackModule = playbackModule;
            SetTimelinePositionCommand = new RelayCommand(SetTimelinePosition);
            DeleteKeyFrameFromSelectedBoundingBoxCommand = new RelayCommand(DeleteKeyFrameFromSelectedBoundingBox);
            DeleteSelectedBoundingBoxCommand = new RelayCommand(DeleteSelectedBoundingBox);
            ChangeSelectedBoundingBoxFillCommand = new RelayCommand(ChangeSelectedBoundingBoxFill);
            SetKeyFrameToEndFrameOnSelectedBoundingBoxCommand = new RelayCommand(SetKeyFrameToEndFrameOnSelectedBoundingBox, CanSetKeyFrameToEndFrameOnSelectedBoundingBox);
            SetKeyFrameAsNotEndFrameOnSelectedBoundingBoxCommand = new RelayCommand(SetKeyFrameAsNotEndFrameOnSelectedBoundingBox, CanSetKeyFrameAsNotEndFrameOnSelectedBoundingBox);
            PixelateAllButSelectedBoundingBoxCommand = new RelayCommand(PixelateAllButSelectedBoundingBox);
        }

        public ICommand SetTimelinePositionCommand { get; set; }
        public ICommand DeleteKeyFrameFromSelectedBoundingBoxCommand { get; set; }
        public ICommand DeleteSelectedBoundingBoxCommand { get; set; }
        public ICommand ChangeSelectedBoundingBoxFillCommand { get; set; }
        public ICommand SetKeyFrameToEndFrameOnSelectedBoundingBoxCommand { get; set; }
        public ICommand SetKeyFrameAsNotEndFrameOnSelectedBoundingBoxCommand { get; set; }
        public ICommand PixelateAllButSelectedBoundingBoxCommand { get; set; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Matched against ScrubbingStateEventArgs.TabId and passed to Register and Unregister, so
        /// it must be set before OnLoaded.
        /// </summary>
        public Guid TabId { get => Get<Guid>(); set => Set(value); }

        public GeneralPlaybackModule PlaybackModule { get; }

        public VideoRedactionConfiguration VideoRedactionConfiguration { get; }

        /// <summary>
        /// Computed on each read; its change notification is raised by OnTimelinePropertyChanged
        /// when the timeline's Position changes.
        /// </summary>
        public DateTime TimeLinePosition => PlaybackModule.TimelineViewModel.Position;

        /// <summary>
        /// Null when the playback module or its stream controller is null.
        /// </summary>
        private IRedactionController? RedactionController => PlaybackModule?.StreamController?.RedactionController;

        #endregion

        #region Public Methods

        /// <summary>
        /// Uses the stream controller's position rather than TimeLinePosition, so the keyframe
        /// lands on the frame actually being shown.
        /// </summary>
        public void AddOrUpdateKeyFrame(BoundingBoxModel boundingBox)
        {
            DateTime pos = PlaybackModule.GetStreamControllerPosition();
            redactionControllerService.AddOrUpdateKeyFrame(RedactionController, boundingBox, VideoRedactionConfiguration, pos);
        }

        /// <summary>
        /// Adds a bounding box with default size and position when no parameter is specified.
        /// </summary>
        public void AddBoundingBox(Point? pos = null)
        {
            // A new box always starts with the Pixelate effect, at the current stream controller
            // position.
            redactionControllerService.AddBoundingBox(RedactionController, MaskingEffect.Pixelate, VideoRedactionConfiguration, PlaybackModule.GetStreamControllerPosition(), pos);
        }

        /// <summary>
        /// The sync loop is not started here. It starts when a jump or a scrub ends.
        /// </summary>
        public override void OnLoaded()
        {
            VideoRedactionConfiguration.PropertyChanged += OnVideoRedactionConfigurationPropertyChanged;
            VideoRedactionConfiguration.BoundingBoxes.CollectionChanged += OnBoundingBoxesChanged;
            // A synthetic selection event attaches the size, position and drag handler to the box
            // already selected and records it in lastSelectedBoundingBox.
            OnVideoRedactionConfigurationPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(VideoRedactionConfiguration.SelectedBoundingBox)));
            PlaybackModule.TimelineViewModel.PropertyChanged += OnTimelinePropertyChanged;
            scrubbingService.ScrubbingStateChanged += OnScrubbingStateChanged;
            // UpdateScrubbingFrame is the callback the scrubbing service uses to deliver frames
            // for this camera and tab.
            scrubbingKey = scrubbingService.Register(
                VideoRedactionConfiguration.Camera,
                false,
                UpdateScrubbingFrame,
                TabId);
        }

        public override void OnUnloaded()
        {
            VideoRedactionConfiguration.PropertyChanged -= OnVideoRedactionConfigurationPropertyChanged;
            VideoRedactionConfiguration.BoundingBoxes.CollectionChanged -= OnBoundingBoxesChanged;

            // Remove subscription to old selected bounding box from detections.
            if (VideoRedactionConfiguration.SelectedBoundingBox != null)
            {
                VideoRedactionConfiguration.SelectedBoundingBox.PropertyChanged -= OnSelectedBoundingBoxPropertyChanged;
            }
            // Clearing this matters for the next OnLoaded. Its synthetic selection event
            // subscribes the selected box and then unsubscribes lastSelectedBoundingBox, so if
            // both were the same box, it would end up with no handler.
            lastSelectedBoundingBox = null;

            PlaybackModule.TimelineViewModel.PropertyChanged -= OnTimelinePropertyChanged;
            scrubbingService.ScrubbingStateChanged -= OnScrubbingStateChanged;
            scrubbingService.Unregister(scrubbingKey, TabId);

            // Resetting isScrubbing means a reload never starts with a scrub state left over from
            // before.
            isScrubbing = false;
            StopSyncBoundingBoxPosition();
        }

        public void StartSyncBoundingBoxPosition()
        {
            // Any earlier loop is cancelled before a new token is made, so an old loop stops at
            // its next check or delay.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();

            var ct = cts.Token;

            // The same token goes to both the task and the loop. Cancelling ends the loop through
            // its while check or through Task.Delay throwing OperationCanceledException.
            LongRunningTask.Run(() => SyncBoundingBoxPositionAsync(ct), ct).CrashOnFaulted();
        }

        public void StopSyncBoundingBoxPosition()
        {
            // Works when no loop is running, since cts is null-checked and then left null.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        #endregion

        #region Private Methods

        private void AddOrUpdateKeyFrameWhileDragging(BoundingBoxModel boundingBox)
        {
            var newStreamControllerPosition = PlaybackModule.GetStreamControllerPosition();
            // On the first call of a drag the seed equals the current position, so the difference
            // is zero and nothing is sampled unless playback is paused.
            lastStreamControllerPosition ??= newStreamControllerPosition;

            // When approaching end of timeline the last samples might not be added so we need to make sure that the last position is sampled
            if ((PlaybackModule.TimelineViewModel.LimitEnd ?? DateTime.MaxValue) - newStreamControllerPosition < TimeSpan.FromMilliseconds(KeyFrameSampleDistance + 10))
            {
                newStreamControllerPosition = PlaybackModule.TimelineViewModel.LimitEnd!.Value;
            }

            // The comparison is strictly greater, and Math.Abs counts moves in both directions.
            // For example, 10:00:00.000 to 10:00:00.250 is 250 ms, which is over 200 ms, so a
            // sample is taken.
            var shouldSample = Math.Abs((newStreamControllerPosition - lastStreamControllerPosition.Value).Ticks) > TimeSpan.FromMilliseconds(KeyFrameSampleDistance).Ticks;

            // If we're behind the scrub position and on-tick sample period, remove old dud keyframes
            if (shouldSample)
            {
                // Continuing that example, this selects keyframes after 10:00:00.000 up to and
                // including 10:00:00.450, clearing stale ones ahead of the new sample.
                var kfsToRemove = boundingBox.KeyFrames.Where(k => k.Position > lastStreamControllerPosition && k.Position <= newStreamControllerPosition + TimeSpan.FromMilliseconds(KeyFrameSampleDistance));
                foreach (var keyFrame in kfsToRemove)
                {
                    //When we are dragging, the key frame is erased on the stream controller only.
                    redactionControllerService.RemoveKeyFrame(this, PlaybackModule.StreamController?.RedactionController, boundingBox, VideoRedactionConfiguration, keyFrame);
                }
            }

            //We sample only each key frame sample distance or when the playback is paused(in the case when dragging bounding box while the video is paused).
            if (shouldSample || !PlaybackModule.IsPlaying)
            {
                // Updated before the write, so the next call measures its spacing from this
                // sample.
                lastStreamControllerPosition = newStreamControllerPosition;

                //When we are dragging, the key frame is added on the stream controller only. When the dragging is over, we will need to call this function again to properly add the keyframe on the local data
                redactionControllerService.AddOrUpdateKeyFrame(RedactionController, boundingBox, VideoRedactionConfiguration, newStreamControllerPosition);

                //Removing the temporary position if needed.
                if (temporaryKeyFramePosition != null)
                {
                    redactionControllerService.RemoveUnsyncedKeyFrame(PlaybackModule.StreamController?.RedactionController, VideoRedactionConfiguration.SelectedBoundingBox, temporaryKeyFramePosition.Value);
                    temporaryKeyFramePosition = null;
                }

                //When the video is playing, wee need to had an unsync keyframe at next tick to make sure we are not drawing the background on the bounding box before the new position/size is synced with the stream controller
                if (PlaybackModule.IsPlaying)
                {
                    // From the example, a 10:00:00.250 sample gets a temporary keyframe at
                    // 10:00:00.250 plus one tick.
                    temporaryKeyFramePosition = newStreamControllerPosition + TimeSpan.FromTicks(1);
                }
            }

            //Adding an unsync key frame if needed
            if (temporaryKeyFramePosition != null)
            {
                // Runs on every call while a temporary position exists, including calls that took
                // no sample.
                redactionControllerService.AddUnsyncedKeyFrame(RedactionController, boundingBox, temporaryKeyFramePosition.Value);
            }
        }

        /// <summary>
        /// Setting IsJumping first makes OnTimelinePropertyChanged stop the sync loop. Resetting it
        /// in finally restarts the loop and re-positions the boxes, even when the jump throws,
        /// unless scrubbing is active. Timeline pages are refreshed before the position moves.
        /// </summary>
        private void SetTimelinePosition(object parameter)
        {
            if (parameter is not DateTime newPosition)
            {
                return;
            }

            try
            {
                PlaybackModule.TimelineViewModel.IsJumping = true;
                PlaybackModule.TimelineViewModel.RefreshTimelinePages(force: true);
                PlaybackModule.TimelineViewModel.Position = newPosition;
            }
            finally
            {
                PlaybackModule.TimelineViewModel.IsJumping = false;
            }
        }

        /// <summary>
        /// Returns false when the parameter is not a DateTime or no box is selected. Otherwise the
        /// service decides.
        /// </summary>
        private bool CanSetKeyFrameToEndFrameOnSelectedBoundingBox(object parameter)
        {
            if (parameter is not DateTime newPosition || VideoRedactionConfiguration.SelectedBoundingBox is not BoundingBoxModel selectedBox)
            {
                return false;
            }

            return redactionControllerService.CanSetEndPoint(selectedBox, newPosition);
        }


        /// <summary>
        /// The forced refresh is needed because the stream position has not moved, so an unforced
        /// refresh would be skipped.
        /// </summary>
        private void SetKeyFrameToEndFrameOnSelectedBoundingBox(object parameter)
        {
            if (parameter is not DateTime newPosition || VideoRedactionConfiguration.SelectedBoundingBox is not BoundingBoxModel selectedBox)
            {
                return;
            }

            redactionControllerService.SetEndPoint(this, RedactionController, selectedBox, VideoRedactionConfiguration, newPosition);
            UpdateBoundingBoxFromStreamController(force: true);
        }

        private bool CanSetKeyFrameAsNotEndFrameOnSelectedBoundingBox(object parameter)
        {
            if (parameter is not DateTime newPosition || VideoRedactionConfiguration.SelectedBoundingBox is not BoundingBoxModel selectedBox)
            {
                return false;
            }

            return redactionControllerService.CanRemoveEndPoint(selectedBox, newPosition);
        }

        /// <summary>
        /// Mirrors SetKeyFrameToEndFrameOnSelectedBoundingBox, removing the end mark at the given
        /// time and then forcing a box refresh.
        /// </summary>
        private void SetKeyFrameAsNotEndFrameOnSelectedBoundingBox(object parameter)
        {
            if (parameter is not DateTime newPosition || VideoRedactionConfiguration.SelectedBoundingBox is not BoundingBoxModel selectedBox)
            {
                return;
            }

            redactionControllerService.RemoveEndPoint(PlaybackModule.StreamController?.RedactionController, selectedBox, newPosition);
            UpdateBoundingBoxFromStreamController(force: true);
        }

        /// <summary>
        /// Does nothing without a selected box. The box is passed as a one-item list.
        /// </summary>
        private void DeleteSelectedBoundingBox()
        {
            if (VideoRedactionConfiguration.SelectedBoundingBox is not BoundingBoxModel selectedBoundingBox)
            {
                return;
            }

            //Redaction stream controller is responsible for smooth transition when some bounding boxes are deleted.
            redactionControllerService.RemoveBoundingBoxes(this, PlaybackModule.StreamController?.RedactionController, new List<BoundingBoxModel> { selectedBoundingBox }, VideoRedactionConfiguration, false);
        }

        /// <summary>
        /// Ignores any parameter that is not a MaskingEffect, or the call when nothing is selected.
        /// </summary>
        private void ChangeSelectedBoundingBoxFill(object fill)
        {
            if (fill is not MaskingEffect maskingEffect || VideoRedactionConfiguration.SelectedBoundingBox is not BoundingBoxModel selectedBox)
            {
                return;
            }
            redactionControllerService.UpdateBoundingBoxesMaskingEffects(PlaybackModule.StreamController?.RedactionController, new List<BoundingBoxModel> { selectedBox }, maskingEffect);
        }

        /// <summary>
        /// The parameter must be the KeyFrame itself. A forced refresh follows so the boxes reflect
        /// the removal at the unchanged position.
        /// </summary>
        private void DeleteKeyFrameFromSelectedBoundingBox(object parameter)
        {
            if (VideoRedactionConfiguration.SelectedBoundingBox is not BoundingBoxModel boundingBox ||
                parameter is not KeyFrame keyframe)
            {
                return;
            }

            redactionControllerService.RemoveKeyFrame(this, PlaybackModule.StreamController?.RedactionController, boundingBox, VideoRedactionConfiguration, keyframe);
            UpdateBoundingBoxFromStreamController(force: true);
        }

        private void PixelateAllButSelectedBoundingBox()
        {
            if (VideoRedactionConfiguration.SelectedBoundingBox is not BoundingBoxModel boundingBox)
            {
                return;
            }

            // Boxes are compared by reference, so only the selected instance is left out.
            var boxesToPixelate = VideoRedactionConfiguration.BoundingBoxes.Where(b => b != boundingBox);
            redactionControllerService.UpdateBoundingBoxesMaskingEffects(RedactionController, boxesToPixelate, MaskingEffect.Pixelate);
            // The selected box stays see-through (Blur, as the toolbar's same step) so it can still be
            // seen, while every other box and the background are pixelated.
            redactionControllerService.UpdateBoundingBoxesMaskingEffects(RedactionController, new List<BoundingBoxModel> { boundingBox }, MaskingEffect.Blur);
            // Applied after both box updates, so the background follows the other boxes in being
            // pixelated.
            redactionControllerService.SetBackgroundMaskingEffect(RedactionController, MaskingEffect.Pixelate, VideoRedactionConfiguration);
        }

        /// <summary>
        /// The ignore list holds box ids the service leaves in place, such as the box being
        /// dragged, so its user-set geometry is not overwritten.
        /// </summary>
        private void UpdateBoundingBoxes(DateTime pos, IEnumerable<int?>? boundingBoxesToIgnore = null)
        {
            lastPosition = pos;
            redactionControllerService.UpdateBoundingBoxPositions(VideoRedactionConfiguration, pos, boundingBoxesToIgnore);
        }

        /// <summary>
        /// Skips the update when the stream position equals lastPosition unless forced. While
        /// paused, the 5 ms loop therefore does nothing after the first update.
        /// </summary>
        private void UpdateBoundingBoxFromStreamController(bool force = false, IEnumerable<int?>? boundingBoxesToIgnore = null)
        {
            var currentPosition = PlaybackModule.GetStreamControllerPosition();

            if (!force && currentPosition == lastPosition)
            {
                return;
            }

            UpdateBoundingBoxes(currentPosition, boundingBoxesToIgnore);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A jump that starts stops the loop. A jump that ends, if not scrubbing, re-positions the
        /// boxes at the timeline position and restarts the loop.
        /// </summary>
        private void OnTimelinePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(PlaybackModule.TimelineViewModel.Position):
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(TimeLinePosition)));
                    break;
                case nameof(PlaybackModule.TimelineViewModel.IsJumping):
                    if (PlaybackModule.TimelineViewModel.IsJumping)
                    {
                        StopSyncBoundingBoxPosition();
                    }
                    else if (!isScrubbing)
                    {
                        UpdateBoundingBoxes(TimeLinePosition);
                        StartSyncBoundingBoxPosition();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Ignores frames unless scrubbing and at least one media frame exists. With frames at
        /// 10:00:01 and 10:00:02, the boxes move to 10:00:02.
        /// </summary>
        private void UpdateScrubbingFrame(EncodedScrubbingFrameEventArgs e)
        {
            if (!isScrubbing || e.Frame?.MediaFrames?.Any() != true)
            {
                return;
            }

            var latestFrameTime = e.Frame.MediaFrames.OrderByDescending(f => f.DateTime).First().DateTime;
            UpdateBoundingBoxes(latestFrameTime);
        }

        /// <summary>
        /// Events for other tabs are ignored. When a scrub ends, the boxes are not moved here; the
        /// restarted loop moves them on its first pass.
        /// </summary>
        private void OnScrubbingStateChanged(object? sender, ScrubbingStateEventArgs e)
        {
            if (e.TabId != TabId)
            {
                return;
            }

            isScrubbing = e.IsScrubbing;
            if (e.IsScrubbing)
            {
                StopSyncBoundingBoxPosition();
                return;
            }

            if (!PlaybackModule.TimelineViewModel.IsJumping)
            {
                StartSyncBoundingBoxPosition();
            }
        }

        /// <summary>
        /// Any add, remove or reset forces a refresh at the current stream position.
        /// </summary>
        private void OnBoundingBoxesChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateBoundingBoxFromStreamController(force: true);
        }

        /// <summary>
        /// The box whose PropertyChanged is currently hooked. The selection handler uses it to
        /// unhook the previous box.
        /// </summary>
        private BoundingBoxModel? lastSelectedBoundingBox = null;

        /// <summary>
        /// While this is false and a drag is in progress, the sync loop adds a keyframe even when
        /// the stream position has not moved, then sets it back to true.
        /// </summary>
        private bool isSelectedBoundingBoxRenderedAfterUpdate = true;
        private void OnVideoRedactionConfigurationPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(VideoRedactionConfiguration.SelectedBoundingBox))
            {
                return;
            }

            // The new box is hooked before the old one is unhooked. When both are the same box,
            // the net subscription count is unchanged.
            if (VideoRedactionConfiguration.SelectedBoundingBox is not null)
            {
                VideoRedactionConfiguration.SelectedBoundingBox.PropertyChanged += OnSelectedBoundingBoxPropertyChanged;
            }

            if (lastSelectedBoundingBox is not null)
            {
                lastSelectedBoundingBox.PropertyChanged -= OnSelectedBoundingBoxPropertyChanged;
            }

            lastSelectedBoundingBox = VideoRedactionConfiguration.SelectedBoundingBox;
            isSelectedBoundingBoxRenderedAfterUpdate = false;
        }

        /// <summary>
        /// Size and position changes only mark the box for resampling. IsDragging changes switch
        /// the drag mode on or off, and all other properties are ignored.
        /// </summary>
        private void OnSelectedBoundingBoxPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BoundingBoxModel.Size) || e.PropertyName == nameof(BoundingBoxModel.BoundingBoxPosition))
            {
                // WPF bindings trigger sync of SelectedBoundingBox before we have re-rendered.
                // Mark the keyframe as out of sync to avoid adding a keyframe for this update.
                isSelectedBoundingBoxRenderedAfterUpdate = false;
                return;
            }

            if (e.PropertyName != nameof(BoundingBoxModel.IsDragging))
            {
                return;
            }

            // While dragging, the masking becomes translucent and interpolation is turned off for
            // the selected box. Both are restored when the drag ends.
            redactionControllerService.SetTranslucentMaskingEffect(PlaybackModule.StreamController?.RedactionController, VideoRedactionConfiguration.SelectedBoundingBox.IsDragging);
            redactionControllerService.UpdateBoundingBoxInterpolation(PlaybackModule.StreamController?.RedactionController, VideoRedactionConfiguration.SelectedBoundingBox, !VideoRedactionConfiguration.SelectedBoundingBox.IsDragging);

            if (!VideoRedactionConfiguration.SelectedBoundingBox.IsDragging)
            {
                //Clean up the temporary keyframe when the user release the dragging
                if (temporaryKeyFramePosition != null)
                {
                    redactionControllerService.RemoveUnsyncedKeyFrame(PlaybackModule.StreamController?.RedactionController, VideoRedactionConfiguration.SelectedBoundingBox, temporaryKeyFramePosition.Value);
                    temporaryKeyFramePosition = null;
                }
                // Clearing this makes the next drag seed its spacing from its own start position.
                lastStreamControllerPosition = null;
            }
        }

        #endregion

        /// <summary>
        /// Each pass, unless scrubbing or jumping, samples a dragged box when the stream moved or
        /// the box changed, then refreshes every other box. Without a drag, all boxes are refreshed
        /// at most once per stream position.
        /// </summary>
        private async Task SyncBoundingBoxPositionAsync(CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                // Skip syncing while in scrubbing or jump mode
                if (!isScrubbing && !PlaybackModule.TimelineViewModel.IsJumping)
                {
                    var selectedBoundingBox = VideoRedactionConfiguration.SelectedBoundingBox;

                    if (selectedBoundingBox is BoundingBoxModel bb && selectedBoundingBox.IsDragging)
                    {
                        // At a drag's start lastStreamControllerPosition is null, so it differs
                        // from the stream position and the first pass always samples.
                        if (lastStreamControllerPosition != PlaybackModule.GetStreamControllerPosition() || !isSelectedBoundingBoxRenderedAfterUpdate)
                        {
                            AddOrUpdateKeyFrameWhileDragging(bb);
                            isSelectedBoundingBoxRenderedAfterUpdate = true;
                        }
                        UpdateBoundingBoxFromStreamController(force: false, new List<int?> { bb.Id });
                    }
                    else
                    {

                        UpdateBoundingBoxFromStreamController(force: false, null);
                    }
                }

                // Each pass waits about 5 ms, which is the polling interval.
                await Task.Delay(5, ct);
            }
        }
    }
}
