/*
 * Shows a still image for one camera tile, taken from three sources. The first is a poster frame,
 * shown from cache and then refreshed from the server. The second is a snapshot grabbed from a
 * live stream controller. The third is scrubbing frames that the aggregated scrubbing service
 * pushes and that are decoded here. OnLoaded registers with the scrubbing service and starts a
 * poster load, and OnUnloaded undoes both and cancels the pending server fetch. Every image goes
 * through the Snapshot setter, which may record the controller's digital PTZ framing in
 * SnapshotManipulationData. Flag setters cascade so that scrubbing stops whenever the tile is
 * deactivated, deselected outside playback, or leaves playback mode.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Dewarp.Data;
using Telvonex.MediaEngine.Redaction;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Stitching;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.Snapshots.Private.FrameTransform;
using Client.Common.UI.Customization;
using Client.Common.UI.UIHelpers;
using Client.Recordings.Scrubbing;
using Client.Common.FrameDecoding;
using Client.Common.Snapshots.Private;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private
{
    internal sealed class SnapshotViewModel : ViewModelBase, ISnapshotViewModel
    {
        private readonly IAggregatedScrubbingService scrubbingService;
        private readonly IDispatcherService dispatcherService;
        private readonly IPosterFrameService posterFrameService;
        private readonly ISnapshotDecodingService snapshotDecodingService;
        /// <summary>
        /// Cancels the in-flight server poster fetch. It is replaced on each UpdatePosterFrameAsync
        /// and disposed on unload.
        /// </summary>
        private CancellationTokenSource? cts;
        /// <summary>
        /// Last transform chosen by UpdateAndGetFrameTransformConfiguration. It is returned
        /// unchanged when no controller or camera is available, so scrubbing can still decode with
        /// the framing captured when the controller was removed.
        /// </summary>
        private FrameTransformConfiguration? currentTransformConfiguration;
        /// <summary>
        /// Guid.Empty until OnLoaded registers with the scrubbing service.
        /// </summary>
        private Guid scrubbingKey;

        public SnapshotViewModel(
            IAggregatedScrubbingService scrubbingService,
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
            // scrubbingKey is still empty here, so this only stores the value; it reaches the
            // service through registration state later.
            ShowOverlays = true;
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

        public CameraModel? Camera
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

        public bool ShowOverlays
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Overlay changes are forwarded only once the tile is registered.
                if (scrubbingKey != Guid.Empty)
                {
                    scrubbingService.SetShowOverlays(scrubbingKey, TabId, value);
                }
            }
        }

        public bool IsActive
        {
            get => Get<bool>();
            set
            {
                Set(value);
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
                // In playback mode a deselected tile keeps scrubbing.
                if (!value && !IsPlaybackMode)
                {
                    IsScrubbing = false;
                }
            }
        }

        public bool IsPlaybackMode
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Leaving playback drops both scrubbing state and any access-denied state.
                if (!value)
                {
                    IsScrubbing = false;
                    IsScrubbingAccessDenied = false;
                }
            }
        }

        public bool IsScrubbing
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool? HasScrubbingFrame
        {
            get => Get<bool?>();
            set => Set(value);
        }

        public bool IsScrubbingAccessDenied
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // A denied scrub clears the image so no stale frame stays visible.
                if (value)
                {
                    Snapshot = null;
                }
            }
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
                // Sent on every set with whatever key is current. OnLoaded also passes IsExpanded
                // to Register.
                scrubbingService.SetIsExpanded(scrubbingKey, TabId, value);
            }
        }

        public BitmapSource? Snapshot
        {
            get => Get<BitmapSource>();
            // AdjustBitmap returns the bitmap unchanged, but it may refresh
            // SnapshotManipulationData from the current StreamController as a side effect.
            private set => base.Set(AdjustBitmap(value, StreamController));
        }

        public IStreamController? StreamController
        {
            get => Get<IStreamController>();
            set
            {
                // Before the controller is dropped, its last framing is captured while it is still
                // readable. A controller without dewarp stores its digital PTZ data. Otherwise, a
                // stream started at an initial UTC position caches the transform for its current
                // position. That cached value is what scrubbing decodes with once StreamController
                // is null.
                if (value == null)
                {
                    if (ShouldAdjustBitmap(StreamController))
                    {
                        var digital = StreamController.PtzState.DigitalPtzState;

                        SnapshotManipulationData = new SnapshotManipulationData(StreamController.DestinationRectangle, StreamController.SurfaceSize, digital.ZoomLevel, digital.CenterOffset);
                    }
                    else
                    {
                        if (StreamController?.Configuration.InitialUtcPosition.HasValue == true)
                        {
                            UpdateAndGetFrameTransformConfiguration(StreamController, StreamController.UtcPosition);
                        }
                    }
                }

                // Stored last, so the checks above still see the outgoing controller.
                Set(value);
            }
        }

        public SnapshotManipulationData? SnapshotManipulationData
        {
            get => Get<SnapshotManipulationData>();
            set => Set(value);
        }

        public override void OnLoaded()
        {
            IsLoaded = true;
            IsScrubbing = false;
            base.OnLoaded();

            // Fire-and-forget load; a fault crashes rather than being silently lost.
            UpdatePosterFrameAsync().CrashOnFaulted();

            scrubbingService.ScrubbingStateChanged += OnScrubbingStateChanged;
            // OnScrubbingFrameChanged is the callback for frames pushed for this camera and tab.
            scrubbingKey = scrubbingService.Register(Camera, IsExpanded, OnScrubbingFrameChanged, TabId);
        }

        public override void OnUnloaded()
        {
            IsLoaded = false;
            IsScrubbing = false;
            base.OnUnloaded();
            scrubbingService.Unregister(scrubbingKey, TabId);
            scrubbingService.ScrubbingStateChanged -= OnScrubbingStateChanged;
            // Cancelling makes a pending server fetch skip dispatching its image.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        /// <summary>
        /// Needs a camera with an integer Id. If there is no cached frame, or it was requested at
        /// another size, the cached image is re-applied before the service is told the new size.
        /// For example, a cached 640x360 request with a natural size of 1920x1080 re-applies the
        /// cache, then calls UpdateSize with 1920x1080.
        /// </summary>
        public void UpdatePosterFrameSize(Size naturalVideoSize)
        {
            if (Camera?.Id is not int)
            {
                return;
            }

            var posterFrame = posterFrameService.GetCachedPosterFrame(Camera);

            var posterFrameSize = Size.Empty;

            if (posterFrame is not null)
            {
                posterFrameSize = posterFrame.RequestedSize;
            }

            if (posterFrameSize == Size.Empty || posterFrameSize != naturalVideoSize)
            {
                UpdatePosterFrameFromCache();
            }

            posterFrameService.UpdateSize(Camera, naturalVideoSize);
        }

        /// <summary>
        /// IsLoadingSnapshot makes overlapping calls return at once. It is cleared only in
        /// UpdatePosterFrameFromServerAsync's finally block.
        /// </summary>
        public async Task UpdatePosterFrameAsync()
        {
            if (IsLoadingSnapshot)
            {
                return;
            }

            IsLoadingSnapshot = true;

            // On the first call there is no source to cancel, so a completed task is awaited
            // instead.
            await (cts?.CancelAsync() ?? Task.CompletedTask);
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var ct = cts.Token;

            // The cache is shown first for a fast image, then the server result replaces it.
            UpdatePosterFrameFromCache();

            // The server request runs on the thread pool. Awaiting it makes the returned task
            // finish only after the fetch.
            await Task.Run(() => UpdatePosterFrameFromServerAsync(ct));
        }

        public void UpdatePosterFrame(IStreamController? streamController)
        {
            UISafeRunner.RunAsync(() =>
            {
                var ptzState = streamController?.PtzState;
                var destinationRectangle = streamController?.DestinationRectangle;
                var surfaceSize = streamController?.SurfaceSize;

                // Framing is recorded only when the controller has digital PTZ state and both
                // dimensions.
                if (ptzState?.DigitalPtzState is not null && destinationRectangle is Rect destinationRectangle2 && surfaceSize is Size surfaceSize2)
                {
                    SnapshotManipulationData = new SnapshotManipulationData(destinationRectangle2, surfaceSize2, ptzState.DigitalPtzState.ZoomLevel, ptzState.DigitalPtzState.CenterOffset);
                }

                UpdatePosterFrameInternal(streamController);
            }).CrashOnFaulted();
        }

        private void UpdatePosterFrameInternal(IStreamController? streamController)
        {
            var snapshot = streamController?.GetSnapshot();
            // Freezing makes the bitmap immutable so it can be shared across threads. A null
            // snapshot keeps the previous image.
            snapshot?.Freeze();
            if (snapshot != null)
            {
                Snapshot = snapshot;
            }
        }

        private void UpdatePosterFrameFromCache()
        {
            if (Camera?.Id is not int)
            {
                return;
            }

            var frame = posterFrameService.GetCachedPosterFrame(Camera);

            if (frame is not null)
            {
                // The image is built on the UI thread at the view's DPI. Without a Visual element
                // or a DPI value, nothing is shown.
                dispatcherService.DispatchOnUIThread(() =>
                {
                    var element = View?.Element as Visual;

                    var dpi = element?.GetDpi();

                    if (dpi is not Size dpiToUse)
                    {
                        return;
                    }

                    var snapshot = frame.GetImage(dpiToUse);
                    if (snapshot != null)
                    {
                        Snapshot = snapshot;
                    }
                });
            }
        }

        private async Task UpdatePosterFrameFromServerAsync(CancellationToken ct)
        {
            try
            {
                if (Camera?.Id is not int)
                {
                    return;
                }

                var frame = await posterFrameService.GetPosterFrameAsync(Camera);
                // Cancellation is only checked after the fetch completes, so a cancelled call
                // still waits for the request.
                if (frame is not null && !ct.IsCancellationRequested)
                {
                    dispatcherService.DispatchOnUIThread(() =>
                    {
                        var element = View?.Element as Visual;

                        var dpi = element?.GetDpi();

                        if (dpi is not { } dpiToUse)
                        {
                            return;
                        }

                        var snapshot = frame.GetImage(dpiToUse);
                        if (snapshot != null)
                        {
                            Snapshot = snapshot;
                        }
                    });
                }
            }
            finally
            {
                // Runs on early return or exception too, so the next UpdatePosterFrameAsync is not
                // blocked forever.
                IsLoadingSnapshot = false;
            }
        }

        private BitmapSource? AdjustBitmap(BitmapSource? source, IStreamController? streamController)
        {
            if (!ShouldAdjustBitmap(streamController))
            {
                return source;
            }

            SnapshotManipulationData = new SnapshotManipulationData(streamController.DestinationRectangle, streamController.SurfaceSize, streamController.PtzState.DigitalPtzState.ZoomLevel, streamController.PtzState.DigitalPtzState.CenterOffset);
            return source;
        }

        /// <summary>
        /// Picks one transform by priority: redaction, then dewarp, then stitching, else none. The
        /// dewarp and stitch settings come from the camera's video transform valid at time.
        /// Redaction is decided by the controller's own configuration. Dewarp also needs PTZ dewarp
        /// state.
        /// </summary>
        private FrameTransformConfiguration? UpdateAndGetFrameTransformConfiguration(IStreamController? streamController, DateTime time)
        {
            if (streamController is null || Camera is null)
            {
                return currentTransformConfiguration;
            }

            var ptzState = streamController.PtzState;
            var transform = StreamServiceHelper.TryGetVideoTransform(Camera.Capabilities.VideoTransforms, time);
            var configuration = StreamServiceHelper.GetVideoTransformConfiguration(transform, null);
            if (streamController.Configuration.VideoTransformConfiguration.RedactionConfiguration != RedactionConfiguration.NoRedaction)
            {
                currentTransformConfiguration = new FrameTransformConfiguration(new FrameRedactionConfiguration(streamController.RedactionController.RedactionState, streamController.SurfaceSize));
            }
            else if (ptzState.DewarpPtzState is not null && configuration.DewarpConfiguration != DewarpConfiguration.NoDewarp)
            {
                currentTransformConfiguration = new FrameTransformConfiguration(new FrameDewarpConfiguration(ptzState.DewarpPtzState, configuration.DewarpConfiguration.TiltOrientation, configuration.DewarpConfiguration.LensProfile, streamController.SurfaceSize));
            }
            else if (configuration.StitcherConfiguration != StitcherConfiguration.NoStitching)
            {
                currentTransformConfiguration = new FrameTransformConfiguration(new FrameStitchConfiguration(configuration.StitcherConfiguration.GetTransformTable()));
            }
            else
            {
                currentTransformConfiguration = null;
            }

            return currentTransformConfiguration;
        }

        /// <summary>
        /// Dewarped streams are excluded; only plain digital PTZ framing is captured.
        /// </summary>
        private static bool ShouldAdjustBitmap(IStreamController? streamController)
        {
            return streamController is not null && streamController.DewarpController is null;
        }

        private void OnScrubbingFrameChanged(EncodedScrubbingFrameEventArgs e)
        {
            // Frames are dropped unless scrubbing is on and the tile is selected or in playback
            // mode.
            if (!IsScrubbing || (!IsSelected && !IsPlaybackMode))
            {
                if (e.Frame is not null)
                {
                    Log.Debug($"Discarding {e.Frame.MediaFrames.Count} for {e.Frame.CameraId}");
                }

                return;
            }

            if (e.IsAccessDenied)
            {
                IsScrubbingAccessDenied = true;
                HasScrubbingFrame = false;
                return;
            }

            // No frame means no image yet; this also clears an earlier access denial.
            if (e.Frame is null || e.Frame?.MediaFrames is null)
            {
                HasScrubbingFrame = false;
                IsScrubbingAccessDenied = false;
                return;
            }

            var sw = Stopwatch.StartNew();

            // The transform is chosen for the start time of the last media frame, so it follows
            // what was configured at that moment.
            var snapshot = snapshotDecodingService.DecodeFrame(e.Frame, UpdateAndGetFrameTransformConfiguration(StreamController, e.Frame.MediaFrames.Last().StartTime));
            var timeSpan = sw.Elapsed;
            Log.Debug($"Decoded {e.Frame.MediaFrames.Count} frames in {timeSpan.TotalSeconds} seconds from {e.Frame.CameraId}");
            Snapshot = snapshot?.Bitmap;
            HasScrubbingFrame = true;
            IsScrubbingAccessDenied = false;
        }

        private void OnScrubbingStateChanged(object? sender, ScrubbingStateEventArgs e)
        {
            // Only events for this tab apply. Outside playback the camera must also be listed and
            // the tile selected, while in playback every tile on the tab follows.
            if (e.TabId != TabId)
            {
                return;
            }

            if (!IsPlaybackMode)
            {
                if (!e.Cameras.Contains(Camera) || !IsSelected)
                {
                    return;
                }
            }

            // null marks the frame state as unknown until the first frame or denial arrives.
            HasScrubbingFrame = null;
            IsScrubbingAccessDenied = false;
            IsScrubbing = e.IsScrubbing;
        }
    }
}
