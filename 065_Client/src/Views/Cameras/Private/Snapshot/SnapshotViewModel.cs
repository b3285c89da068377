/*
 * Supplies the still image shown for a camera when live video is not playing. It first shows a
 * cached poster frame and then fetches a fresh one from the server in the background. While the
 * tab is scrubbing, it decodes the frames pushed by the scrubbing service instead. Whenever a
 * stream controller without dewarping is present, its digital zoom and pan are copied into
 * SnapshotManipulationData so that SnapshotBehavior can repeat them on the still image. OnLoaded
 * registers with the scrubbing service and OnUnloaded undoes that and cancels any pending fetch,
 * so the two calls must come in pairs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Stitching;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cameras.Data;
using Client.Common.FrameDecoding;
using Client.Common.Snapshots;
using Client.Common.UI;
using Client.Common.UI.Customization;
using Client.Recording.Scrubbing;
using Client.Common.Snapshots.Private;

namespace Client.Views.Cameras.Private.Snapshot
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Is disposed on unloaded")]
    internal sealed class SnapshotViewModel : ViewModelBase, ISnapshotViewModel
    {
        private readonly IAggregatedScrubbingService scrubbingService;
        private readonly IDispatcherService dispatcherService;
        private readonly IPosterFrameService posterFrameService;
        private readonly ISnapshotDecodingService snapshotDecodingService;
        /// <summary>
        /// A new source is created for each UpdatePosterFrameAsync and the previous one is
        /// cancelled, so an older server fetch stops before it can replace the snapshot; it is also
        /// cancelled and released in OnUnloaded.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// The last dewarp or stitching setup built from a stream controller; it is reused while no
        /// controller is attached.
        /// </summary>
        private FrameTransformConfiguration currentTransformConfiguration;
        /// <summary>
        /// Returned by Register in OnLoaded and needed for SetIsExpanded and Unregister; it is
        /// Guid.Empty until the first load.
        /// </summary>
        private Guid scrubbingKey;

        public SnapshotViewModel(IAggregatedScrubbingService scrubbingService,
                                 IDispatcherService dispatcherService,
                                 IPosterFrameService posterFrameService,
                                 ISnapshotDecodingService snapshotDecodingService,
                                 ICustomizationClientSettings customizationClientSettings)
        {
            this.scrubbingService = scrubbingService;
            this.dispatcherService = dispatcherService;
            this.posterFrameService = posterFrameService;
            this.snapshotDecodingService = snapshotDecodingService;
            CustomizationClientSettings = customizationClientSettings;
            SnapshotSize = new Size(0, 0);
        }

        public ICustomizationClientSettings CustomizationClientSettings { get; }

        public FillMode FillMode
        {
            get => Get<FillMode>();
            set => Set(value);
        }

        public Guid TabId
        {
            get => Get<Guid>();
            set => Set(value);
        }

        public CameraModel Camera
        {
            get => Get<CameraModel>();
            set => Set(value);
        }

        public Size SnapshotSize
        {
            get => Get<Size>();
            set => Set(value);
        }

        public bool IsLoaded
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsActive
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Deactivating always stops scrubbing display.
                if (!value)
                {
                    IsScrubbing = false;
                }
            }
        }

        public bool IsSelected
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // In playback mode scrubbing continues when the view is deselected, matching
                // OnScrubbingFrameChanged, which accepts frames when the view is selected or in
                // playback mode.
                if (!value && !IsPlaybackMode)
                {
                    IsScrubbing = false;
                }
            }
        }

        public bool IsPlaybackMode
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsScrubbing
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsLoadingSnapshot
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsExpanded
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Inform the centralized scrubbing service about whether we are expanded or not
                scrubbingService.SetIsExpanded(scrubbingKey, TabId, value);
            }
        }

        public BitmapSource Snapshot
        {
            get => Get<BitmapSource>();
            private set
            {
                // Every new bitmap passes through AdjustBitmap, which may refresh
                // SnapshotManipulationData from the current controller; the bitmap itself is
                // stored unchanged.
                Set(AdjustBitmap(value, StreamController));
            }
        }

        public IStreamController StreamController
        {
            get => Get<IStreamController>();
            set
            {
                // When the controller is being removed, its last zoom and pan are captured so the
                // still image keeps the same framing. This must run before Set, because
                // StreamController still returns the outgoing controller here.
                if (value == null && ShouldAdjustBitmap(StreamController))
                {
                    SnapshotManipulationData = new SnapshotManipulationData(StreamController.DestinationRectangle,
                                                                            StreamController.SurfaceSize,
                                                                            StreamController.PtzState.DigitalPtzState.ZoomLevel,
                                                                            StreamController.PtzState.DigitalPtzState.CenterOffset);
                }

                Set(value);
            }
        }

        public SnapshotManipulationData SnapshotManipulationData
        {
            get => Get<SnapshotManipulationData>();
            set => Set(value);
        }

        public override void OnLoaded()
        {
            IsLoaded = true;
            // Scrubbing display is reset on every load and unload; it turns on again only through
            // a ScrubbingStateChanged event for this tab.
            IsScrubbing = false;
            base.OnLoaded();

            UpdatePosterFrameAsync().FailOnFaulted();

            scrubbingService.ScrubbingStateChanged += OnScrubbingStateChanged;
            // The current IsExpanded value is passed at registration, so later changes reach the
            // service through SetIsExpanded with this key.
            scrubbingKey = scrubbingService.Register(Camera, IsExpanded, OnScrubbingFrameChanged, TabId);
        }

        public override void OnUnloaded()
        {
            IsLoaded = false;
            IsScrubbing = false;
            base.OnUnloaded();

            scrubbingService.Unregister(scrubbingKey, TabId);
            scrubbingService.ScrubbingStateChanged -= OnScrubbingStateChanged;

            cts?.Cancel();
            cts?.Dispose();
            // Clearing the field lets the next UpdatePosterFrameAsync start with a fresh source.
            cts = null;
        }

        /// <summary>
        /// Without a camera id nothing happens. If there is no cached frame, or the cached one was
        /// requested for another size, the cached frame (if any) is shown now. The service is then
        /// told the video's natural size in every case.
        /// </summary>
        public void UpdatePosterFrameSize(Size naturalVideoSize)
        {
            var camera = Camera;
            if (camera == null || !camera.Id.HasValue)
            {
                return;
            }

            var cachedPosterFrame = posterFrameService.GetCachedPosterFrame(Camera);
            var previousPosterFrameSize = Size.Empty;
            if (cachedPosterFrame != null)
            {
                previousPosterFrameSize = cachedPosterFrame.RequestedSize;
            }

            if (previousPosterFrameSize == Size.Empty || previousPosterFrameSize != naturalVideoSize)
            {
                // If we have a too small Poster frame then use that for now
                // In next connect we will get a bigger or equal one
                UpdatePosterFrameFromCache();
            }

            posterFrameService.UpdateSize(Camera, naturalVideoSize);
        }

        public async Task UpdatePosterFrameAsync()
        {
            // The flag blocks overlapping loads; it is cleared only in the finally block of
            // UpdatePosterFrameFromServerAsync, so a call made while a fetch is running is dropped
            // rather than queued.
            if (IsLoadingSnapshot)
            {
                return;
            }

            IsLoadingSnapshot = true;
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;

            UpdatePosterFrameFromCache();
            // The server fetch runs on a worker thread, and its result is sent back to the UI
            // thread through the dispatcher service.
            await Task.Run(() => UpdatePosterFrameFromServerAsync(ct));
        }

        public void UpdatePosterFrame(IStreamController streamController)
        {
            // Zoom and pan are captured only when the controller has a digital PTZ state;
            // otherwise the previous manipulation data stays in place.
            if (streamController?.PtzState?.DigitalPtzState != null)
            {
                SnapshotManipulationData = new SnapshotManipulationData(streamController.DestinationRectangle,
                                                                        streamController.SurfaceSize,
                                                                        streamController.PtzState.DigitalPtzState.ZoomLevel,
                                                                        streamController.PtzState.DigitalPtzState.CenterOffset);
            }

            UpdatePosterFrameInternal(streamController);
        }

        private void UpdatePosterFrameInternal(IStreamController streamController)
        {
            var snapshotBitmap = streamController?.GetSnapshot();
            // The bitmap is frozen so it can be shared across threads. A null result leaves the
            // current snapshot as it is.
            snapshotBitmap?.Freeze();

            if (snapshotBitmap != null)
            {
                Snapshot = snapshotBitmap;
            }
        }

        private void UpdatePosterFrameFromCache()
        {
            var camera = Camera;
            if (camera == null || !camera.Id.HasValue)
            {
                return;
            }

            var frame = posterFrameService.GetCachedPosterFrame(Camera);
            if (frame != null)
            {
                dispatcherService.DispatchOnUIThread(() =>
                {
                    // The frame image is produced for the view's current DPI; if the view has no
                    // attached visual element, the frame is not shown.
                    var currentDpi = (View?.Element as Visual)?.GetDpi();
                    if (!currentDpi.HasValue)
                    {
                        return;
                    }

                    var image = frame.GetImage(currentDpi.Value);
                    if (image != null)
                    {
                        Snapshot = image;
                    }
                });
            }
        }

        private async Task UpdatePosterFrameFromServerAsync(CancellationToken ct)
        {
            try
            {
                var camera = Camera;
                if (camera == null || !camera.Id.HasValue)
                {
                    return;
                }

                var posterFrame = await posterFrameService.GetPosterFrameAsync(Camera);
                var frame = posterFrame;
                // Cancellation is checked once, after the fetch returns; an empty result or a
                // cancelled request leaves the current snapshot.
                if (frame != null && !ct.IsCancellationRequested)
                {
                    dispatcherService.DispatchOnUIThread(() =>
                    {
                        var currentDpi = (View?.Element as Visual)?.GetDpi();
                        if (!currentDpi.HasValue)
                        {
                            return;
                        }

                        var image = frame.GetImage(currentDpi.Value);
                        if (image != null)
                        {
                            Snapshot = image;
                        }
                    });
                }
            }
            finally
            {
                // Runs even if the fetch throws, so a failed load does not block later calls.
                IsLoadingSnapshot = false;
            }
        }

        /// <summary>
        /// The bitmap is never modified; zoom and pan are only recorded for SnapshotBehavior to
        /// apply, and only when the controller does no dewarping itself.
        /// </summary>
        private BitmapSource AdjustBitmap(BitmapSource source, IStreamController streamController)
        {
            if (!ShouldAdjustBitmap(streamController))
            {
                return source;
            }

            SnapshotManipulationData = new SnapshotManipulationData(streamController.DestinationRectangle,
                                                                    streamController.SurfaceSize,
                                                                    streamController.PtzState.DigitalPtzState.ZoomLevel,
                                                                    streamController.PtzState.DigitalPtzState.CenterOffset);
            return source;
        }

        private FrameTransformConfiguration GetFrameTransformConfiguration(IStreamController streamController)
        {
            // May return null if no controller has been seen yet.
            if (streamController == null)
            {
                // We could be on CameraPage without a streamController, return the previous stored config
                return currentTransformConfiguration;
            }

            var ptzState = streamController.PtzState;
            DewarpConfiguration dewarpConfiguration = streamController.Configuration.VideoTransformConfiguration.DewarpConfiguration;
            StitcherConfiguration stitcherConfiguration = streamController.Configuration.VideoTransformConfiguration.StitcherConfiguration;
            Size surfaceSize = streamController.SurfaceSize;
            // Dewarping is chosen over stitching. If neither is configured, the stored
            // configuration is kept as it was.
            if (ptzState.DewarpPtzState != null && dewarpConfiguration != DewarpConfiguration.NoDewarp)
            {
                currentTransformConfiguration = new FrameTransformConfiguration(new FrameDewarpConfiguration(ptzState.DewarpPtzState,
                                                                                                             dewarpConfiguration.TiltOrientation,
                                                                                                             dewarpConfiguration.LensProfile,
                                                                                                             surfaceSize));
            }
            else if (stitcherConfiguration != StitcherConfiguration.NoStitching)
            {
                currentTransformConfiguration = new FrameTransformConfiguration(new FrameStitchConfiguration(stitcherConfiguration.GetTransformTable()));
            }

            return currentTransformConfiguration;
        }

        private static bool ShouldAdjustBitmap(IStreamController streamController)
        {
            // Bitmap should be adjusted, because we do zooming and panning manually
            // only if the view or scrubbing is not performing any dewarp/stitching
            return streamController != null && streamController.DewarpController == null;
        }

        private void OnScrubbingFrameChanged(EncodedScrubbingFrameEventArgs e)
        {
            // Frames are ignored unless scrubbing is active, the frame carries media frames, and
            // the view is selected or in playback mode.
            if (!IsScrubbing ||
                e.Frame?.MediaFrames == null ||
                (!IsSelected && !IsPlaybackMode))
            {
                return;
            }

            // Frames are decoded with the same dewarp or stitching setup as the live view, so the
            // still image matches the live picture.
            var frame = snapshotDecodingService.DecodeFrame(e.Frame, GetFrameTransformConfiguration(StreamController));
            Snapshot = frame?.Bitmap;
        }

        private void OnScrubbingStateChanged(object sender, ScrubbingStateEventArgs e)
        {
            // The scrubbing service raises this event for all tabs; only events for this view's
            // tab apply.
            if (e.TabId != TabId)
            {
                return;
            }

            IsScrubbing = e.IsScrubbing;
            if (IsScrubbing)
            {
                // The return value is discarded; the call is made only to refresh
                // SnapshotManipulationData from the current controller.
                AdjustBitmap(Snapshot, StreamController);
            }
        }
    }
}
