/*
 * Plays live video through two child video views that act as a pair of buffers. One child stays
 * shown while a new stream opens on the other, and the two swap only after the new stream reports
 * Playing and a short delay has passed. TryPlayStreamAsync picks the target child, opens the
 * stream and copies volume, mute and zoom from the shown child. StreamControllerOnStateChanged
 * then schedules UpdateVisibility, which shows the new child and later closes the old one.
 * streamLock serializes these changes, and IsStreamOpening marks a child whose stream is still
 * opening.
 */
namespace Client.Common.UI.Controls.LiveView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using Telvonex.Core.Logging;
    using Telvonex.MediaEngine;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Controls.Streaming;

    using Telvonex.Core.Contracts;
    using Telvonex.UI.UIDispatcher;
    using System.Threading.Tasks;
    using Client.Views.Settings;

    public class SmoothVideoViewModel : ViewModelBase, ISmoothVideoViewModel
    {
        /// <summary>
        /// Guards the children's stream state and StreamController against the async open, the
        /// delayed UI callbacks and the close or clear calls.
        /// </summary>
        private readonly object streamLock = new object();

        private readonly IStoredZoomService storedZoomService;

        private readonly IDispatcherService dispatcherService;

        public SmoothVideoViewModel(
            Func<ISimpleVideoViewModel> simpleVideoViewProvider,
            IStoredZoomService storedZoomService,
            IDispatcherService dispatcherService)
        {
            this.storedZoomService = storedZoomService;
            this.dispatcherService = dispatcherService;
            // Two children are created, the first Visible and the second Hidden; GetNextChild
            // relies on this to find a spare child while the shown one is playing.
            this.Children = new List<ISimpleVideoViewModel>();
            var child = simpleVideoViewProvider.Invoke();
            child.Visibility = Visibility.Visible;
            this.Children.Add(child);

            child = simpleVideoViewProvider.Invoke();
            child.Visibility = Visibility.Hidden;
            this.Children.Add(child);
        }

        /// <summary>
        /// Gets the children.
        /// </summary>
        public IList<ISimpleVideoViewModel> Children
        {
            get { return this.Get<IList<ISimpleVideoViewModel>>(); }
            private set { this.Set(value); }
        }

        /// <summary>
        /// Gets the current stream controller.
        /// </summary>
        public IStreamController StreamController
        {
            get { return this.Get<IStreamController>(); }
            private set { this.Set(value); }
        }

        /// <summary>
        /// Gets the current render surface id.
        /// </summary>
        public RenderSurfaceID CurrentRenderSurfaceId
        {
            get { return this.Get<RenderSurfaceID>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets the size of the video surface.
        /// </summary>
        public Size VideoSurfaceSize
        {
            get { return this.Get<Size>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        public bool IsInitialized
        {
            get { return this.Get<bool>(); }
            private set { this.Set(value); }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscribing pairs with the unsubscribe in OnUnloaded. The open flag is reset so a
            // stale value cannot make the delayed cleanup in UpdateVisibility skip a child.
            foreach (var child in this.Children)
            {
                child.PropertyChanged += this.ChildOnPropertyChanged;
                child.IsStreamOpening = false;
            }

            this.UpdateIsInitilized();
        }

        public override void OnUnloaded()
        {
            foreach (var child in this.Children)
            {
                child.PropertyChanged -= this.ChildOnPropertyChanged;
            }
            // Clear detaches handlers, resets open flags and drops stored zoom; unlike CloseStream
            // it does not call CloseStream on the children.
            this.Clear();
            this.IsInitialized = false;
            base.OnUnloaded();
        }

        /// <summary>
        /// Because ClearChild sets IsStreamOpening to false, an open still pending in
        /// TryPlayStreamAsync sees this after its await and closes the new stream instead of
        /// playing it.
        /// </summary>
        public void CloseStream()
        {
            lock (this.streamLock)
            {
                foreach (var child in this.Children)
                {
                    this.CloseChild(child);
                }

                this.StreamController = null;
            }
        }

        public void Clear()
        {
            lock (this.streamLock)
            {
                foreach (var child in this.Children)
                {
                    this.ClearChild(child);
                }

                this.StreamController = null;
            }
        }

        public async Task<IStreamController> TryPlayStreamAsync(StreamConfiguration configuration, FillMode fillMode, CancellationToken ct)
        {
            ISimpleVideoViewModel nextChild;
            // The lock is held only around the synchronous parts and never across the await, so
            // CloseStream, Clear and UpdateVisibility may run while OpenStreamAsync is pending.
            lock (this.streamLock)
            {
                nextChild = this.GetNextChild();
                if (nextChild == null)
                {
                    Telvonex.Core.Logging.Log.Error("No available children to start stream on");
                    return null;
                }

                // Closing removes any earlier stream on the target child. The open flag is set
                // afterwards because CloseChild resets it.
                this.CloseChild(nextChild);
                nextChild.IsStreamOpening = true;
            }

            // Other calls may change the children while this awaits, so the checks below re-read
            // the state under the lock.
            var streamController = await nextChild.OpenStreamAsync(configuration);

            lock (this.streamLock)
            {
                if (streamController == null)
                {
                    Telvonex.Core.Logging.Log.Warn("Unable to open stream");
                    nextChild.IsStreamOpening = false;
                    return null;
                }

                if (!nextChild.IsStreamOpening)
                {
                    // The child was closed or cleared while the stream was opening.
                    nextChild.CloseStream();
                    return null;
                }

                // Cancellation is checked only after the open finishes. The new stream is closed
                // first, and then OperationCanceledException reaches the caller.
                if (ct.IsCancellationRequested)
                {
                    nextChild.IsStreamOpening = false;
                    nextChild.CloseStream();
                    ct.ThrowIfCancellationRequested();
                }

                // The visible child is the one being replaced, so its volume, mute and zoom carry
                // over. If the target is itself the visible child, it copies from itself.
                var currentChild = Children.FirstOrDefault(c => c.Visibility == Visibility.Visible);
                if (currentChild != null)
                {
                    this.ApplyConfiguration(nextChild, currentChild);
                }

                streamController.FillMode = fillMode;
                // The handler stays attached until the controller reports Playing, and only then
                // are the children swapped, so the old picture stays up while the new stream
                // starts.
                streamController.StateChanged += this.StreamControllerOnStateChanged;
                streamController.Play();
                this.StreamController = streamController;
                return this.StreamController;
            }
        }

        /// <summary>
        /// Initialized once both children have a render surface. CurrentRenderSurfaceId then
        /// follows the visible child, and otherwise it is null.
        /// </summary>
        private void UpdateIsInitilized()
        {
            this.IsInitialized = this.Children.All(c => c.RenderSurfaceId != null);
            this.CurrentRenderSurfaceId = this.IsInitialized ?
                this.Children.First(c => c.Visibility == Visibility.Visible).RenderSurfaceId :
                null;
        }

        /// <summary>
        /// Reuses the visible child unless its stream is playing; in that case the hidden child
        /// takes the new stream and the playing picture stays on screen. Returns null only when no
        /// child is visible.
        /// </summary>
        private ISimpleVideoViewModel GetNextChild()
        {
            var currentChild = this.Children.FirstOrDefault(c => c.Visibility == Visibility.Visible);

            if (currentChild?.StreamController != null
                && currentChild.StreamController.PlayerState == VideoPlayerState.Playing)
            {
                currentChild = Children.First(c => c.Visibility != Visibility.Visible);
            }

            return currentChild;
        }

        private void CloseChild(ISimpleVideoViewModel child)
        {
            this.ClearChild(child);
            child.CloseStream();
        }

        /// <summary>
        /// Detaching from the child's controller keeps a late Playing event from triggering a swap.
        /// The zoom stored for its render surface is dropped as well.
        /// </summary>
        private void ClearChild(ISimpleVideoViewModel child)
        {
            if (child.StreamController != null)
            {
                child.StreamController.StateChanged -= this.StreamControllerOnStateChanged;
            }

            child.IsStreamOpening = false;
            this.storedZoomService.Clear(child.RenderSurfaceId);
        }

        /// <summary>
        /// Applies the configuration from one video viewmodel to the other.
        /// </summary>
        /// <param name="next">The next active viewmodel.</param>
        /// <param name="current">The current active viewmodel.</param>
        private void ApplyConfiguration(ISimpleVideoViewModel next, ISimpleVideoViewModel current)
        {
            Parameter.RequiresNotNull(next.StreamController);

            // Mute settings
            if (current.StreamController != null)
            {
                next.StreamController.IsMuted = current.StreamController.IsMuted;
                next.StreamController.Volume = current.StreamController.Volume;
            }

            // Zoom setting
            this.ApplyZoom(next, current);
        }

        /// <summary>
        /// Moves the zoom history from the current surface to the next one. Stored centers are
        /// relative and are scaled by the view's pixel size: (0.25, 0.5) on a 1920 by 1080 element
        /// becomes (480, 540). Entries without a zoom level only move the center point, and the
        /// others zoom at that point.
        /// </summary>
        private void ApplyZoom(ISimpleVideoViewModel next, ISimpleVideoViewModel current)
        {
            Parameter.RequiresNotNull(next.StreamController);

            if (!storedZoomService.HasZoomedIn(current.RenderSurfaceId))
            {
                return;
            }

            // Without a view element there is no pixel size to scale by, so nothing moves and the
            // current surface keeps its stored zoom.
            var element = this.View?.Element as FrameworkElement;
            if (element == null)
            {
                return;
            }

            var size = element.GetPixelSize();

            var previousZooms = this.storedZoomService.GetStoredZoom(current.RenderSurfaceId).ToList();
            this.storedZoomService.Clear(current.RenderSurfaceId);

            // apply last zoom to the controller
            foreach (var zoom in previousZooms)
            {
                var adjustedCenterPoint = new Point(zoom.RelativeCenter.X * size.Width, zoom.RelativeCenter.Y * size.Height);

                this.storedZoomService.RegisterZoom(next.RenderSurfaceId, adjustedCenterPoint, size, zoom.ZoomLevel);
                if (!zoom.ZoomLevel.HasValue)
                {
                    next.StreamController.CenterPoint = adjustedCenterPoint;
                }
                else
                {
                    next.StreamController.Zoom(adjustedCenterPoint, zoom.ZoomLevel.Value);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread once a controller is playing. If no child owns that controller any
        /// more, as after a close, nothing changes. Otherwise its child is shown, and every other
        /// child is hidden and closed 500 ms later.
        /// </summary>
        private void UpdateVisibility(IStreamController streamController)
        {
            lock (this.streamLock)
            {
                var current = this.Children.FirstOrDefault(c => c.StreamController == streamController);
                if (current == null)
                {
                    return;
                }

                current.IsStreamOpening = false;

                this.CurrentRenderSurfaceId = current.RenderSurfaceId;

                foreach (var child in this.Children.Where(c => c != current))
                {
                    child.Visibility = Visibility.Hidden;
                    this.DelayedRun(() =>
                    {
                        lock (this.streamLock)
                        {
                            if (child.Visibility == Visibility.Visible || child.IsStreamOpening)
                            {
                                // Child was show before we could clean it up
                                // Let it live for one more cycle
                                return;
                            }

                            this.CloseChild(child);
                        }
                    }, 500);
                }

                current.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Waits delay milliseconds on a pool thread, then queues the action on the UI thread at
        /// ContextIdle priority, behind higher-priority dispatcher work.
        /// </summary>
        private void DelayedRun(Action action, int delay)
        {
            Task.Run(async () =>
            {
                await Task.Delay(delay);
                this.dispatcherService.DispatchOnUIThread(action, DispatcherPriority.ContextIdle);
            })
                .FailOnFaulted();
        }

        private void ChildOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "RenderSurfaceId")
            {
                this.UpdateIsInitilized();
            }
            else if (args.PropertyName == "VideoSurfaceSize")
            {
                var child = sender as ISimpleVideoViewModel;
                // Only the visible child's size is mirrored, so the hidden buffer's size never
                // reaches VideoSurfaceSize.
                if (child == null || child.Visibility != Visibility.Visible)
                {
                    // Not visible
                    return;
                }

                this.VideoSurfaceSize = child.VideoSurfaceSize;
            }
        }

        /// <summary>
        /// Every state except Playing is ignored. The handler removes itself, so the swap is
        /// scheduled only once per controller, and it runs 500 ms later through DelayedRun.
        /// </summary>
        private void StreamControllerOnStateChanged(object sender, GraphStateChangedEventArgs args)
        {
            var streamController = sender as IStreamController;
            if (streamController == null || args.State != VideoPlayerState.Playing)
            {
                return;
            }

            streamController.StateChanged -= this.StreamControllerOnStateChanged;
            this.DelayedRun(() => this.UpdateVisibility(streamController), 500);
        }
    }
}
