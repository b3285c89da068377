/*
 * Runs playback commands for a native DirectShow connector as work items on an AsyncDispatcher.
 * Public methods and properties wrap the private DirectShow* methods in delegates and queue them.
 * Most do not wait for the result, but the SpeedRatio getter does. The private methods touch the
 * native pConnector only while it is non-null, and Play, Stop and Cleanup serialize on
 * syncConnector. Cached fields such as videoState, videoPosition, currentVolume and isMuted let
 * getters answer without a round trip. The owner's constructor callbacks carry frames, graph
 * events and close notifications back out.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices.ComTypes;
using log4net;
using System.Threading;

namespace LantaRia
{
    internal partial class DirectShowThread
    {
        private static ILog log = LogManager.GetLogger(typeof(DirectShowThread));

        #region Delegates

        /// <summary>
        /// Signatures for the private worker methods that get queued on the dispatcher. Arguments
        /// passed to BeginWorkItem or CreateWorkItem follow each delegate's parameter order.
        /// </summary>
        private delegate void DirectShowCloseDelegate(AsyncDispatcher dispatcher);
        private delegate TimeSpan DirectShowGetPositionDelegate();
        private delegate double DirectShowGetRateDelegate();
        private delegate void DirectShowOpenDelegate(
            int x,
            int y,
            string source,
            AsyncDispatcher dispatcher,
            bool mpeg4Deblocking,
            H264QualityMode h264QualityMode,
            bool forceSoftwareRendering,
            bool renderAudio,
            bool useHardwareDecoding,
            uint adapterId,
            bool useDewarpingTransform,
            int dewarpOutputHeight);
        private delegate void DirectShowSetMonitorFromPointDelegate(int x, int y);
        private delegate void DirectShowSetPositionDelegate(TimeSpan position);
        private delegate void DirectShowSetRateDelegate(double rate);
        private delegate void DirectShowSetVolumeDelegate(int volume);
        private delegate void DirectShowStepDelegate(uint frames);

        /// <summary>
        /// Callback signatures the owner supplies through the constructor.
        /// </summary>
        public delegate void GraphEventDelegate(int evCode, int param1, int param2);
        public delegate void OnClosedDelegate();
        public delegate Exception OpenSucceededDelegate(int width, int height, bool isUsingSoftware);
        public delegate void PresentImageDelegate(IntPtr frame);
        public delegate void SetAdapterTimerStateDelegate(bool isEnabled);

        #endregion

        // Thread worker delegates
        GraphEventDelegate graphEventCallback;
        /// <summary>
        /// Points at GraphEvent, which wraps the owner's graphEventCallback. It is held in a field
        /// so that this delegate instance lives as long as this object does.
        /// </summary>
        GraphEventDelegate internalGraphEventCallback;
        PresentImageDelegate presentCallback;
        SetAdapterTimerStateDelegate setAdapterTimerCallback;
        OpenSucceededDelegate openSucceededCallback;
        OnClosedDelegate onClosedCallback;

        /// <summary>
        /// Static, so every instance shares one manager reference and its lock object.
        /// </summary>
        private static ManagedD3DManager d3dManager = null;
        private static object syncManager = new object();

        private string currentSource;
        private int currentVolume;
        private bool isMuted;
        private bool hasAudio;
        private bool useTelvonexDecoders;
        /// <summary>
        /// Volatile because State reads it from the caller's side while GraphEvent and Cleanup
        /// write it.
        /// </summary>
        private volatile VideoPlayerState videoState = VideoPlayerState.Closed;

        private TimeSpan videoDuration = TimeSpan.Zero;
        private TimeSpan videoPosition = TimeSpan.Zero;
        /// <summary>
        /// The Position setter sets this before its work item runs, and PositionChangedCallback
        /// clears it. While it is non-null, Position reports it instead of videoPosition.
        /// </summary>
        TimeSpan? pendingPosition;
        private AsyncDispatcher dshowDispatcher;
        private bool isUsingSoftwareRendering;

        /// <summary>
        /// Lock taken by Play, Stop and Cleanup around use of pConnector. The pointer is the native
        /// connector and is null whenever nothing is open; every worker method checks for that
        /// before calling into it.
        /// </summary>
        object syncConnector;
        unsafe DShowConnector* pConnector;
        #region Thread Delegates

        /// <summary>
        /// For SourceState events, the graph's param1 is replaced by the connector's current state,
        /// which is also stored in videoState. The owner's callback therefore sees the same state
        /// that State reports. Every other event is only logged and forwarded unchanged.
        /// </summary>
        unsafe private void GraphEvent(int evCode, int param1, int param2)
        {
            GraphEventCode eventCode = (GraphEventCode)evCode;
            log.InfoFormat("GraphEvent - evCode={0}, param1=0x{1}", eventCode, param1.ToString("X"));
            if (eventCode == GraphEventCode.SourceState)
            {
                videoState = (VideoPlayerState)(param1 = DShowConnector_GetCurrentState(pConnector));
            }

            graphEventCallback(evCode, param1, param2);
        }

        unsafe private void DirectShowSetMonitorFromPoint(int x, int y)
        {
            if (pConnector != null)
            {
                DShowConnector_SetMonitorFromPoint(pConnector, x, y);
            }
        }

        unsafe private void DirectShowPlay()
        {
            Monitor.Enter(syncConnector);
            try
            {
                if (pConnector != null)
                {
                    DShowConnector_Play(pConnector);
                }
            }
            finally
            {
                Monitor.Exit(syncConnector);
            }
        }

        /// <summary>
        /// Tears down an open connector in a fixed order. It marks the state Closed, detaches the
        /// connector from the dispatcher, turns the adapter timer off and shuts the native graph
        /// down. It then presents a null frame, frees the connector and resets the cached source,
        /// duration, position and audio flag. With nothing open it does nothing. Holding the lock
        /// keeps Play and Stop from using the pointer while it is being freed.
        /// </summary>
        unsafe private void Cleanup(AsyncDispatcher dispatcher)
        {
            log.DebugFormat("DirectShowClose");
            if (pConnector != null)
            {
                Monitor.Enter(syncConnector);
                try
                {
                    // Cleanup
                    videoState = VideoPlayerState.Closed;
                    dispatcher.SetDShowConnector(0);
                    setAdapterTimerCallback(false);
                    DShowConnector_Shutdown(pConnector);
                    presentCallback(IntPtr.Zero);
                    DShowConnector* connector = pConnector;
                    if (connector != null)
                    {
                        FreeConnector(connector, 1u);
                    }
                    // Nulling the pointer makes every later worker method a no-op until the
                    // pointer is set again.
                    pConnector = null;
                    currentSource = null;
                    videoDuration = TimeSpan.Zero;
                    videoPosition = TimeSpan.Zero;
                    hasAudio = false;
                    log.Info("DirectShowClose() - Done");
                }
                finally
                {
                    Monitor.Exit(syncConnector);
                }
            }
        }

        /// <summary>
        /// onClosedCallback fires even when nothing was open, because Cleanup simply returns in
        /// that case.
        /// </summary>
        private void DirectShowClose(AsyncDispatcher dispatcher)
        {
            Cleanup(dispatcher);
            onClosedCallback();
        }
        unsafe private void DirectShowPause()
        {
            if (pConnector != null)
            {
                DShowConnector_Pause(pConnector);
            }
        }

        unsafe private void DirectShowPosterFramePause()
        {
            if (pConnector != null)
            {
                DShowConnector_PosterFramePause(pConnector);
            }
        }

        unsafe private void DirectShowStop()
        {
            Monitor.Enter(syncConnector);
            try
            {
                if (pConnector != null)
                {
                    DShowConnector_Stop(pConnector);
                }
            }
            finally
            {
                Monitor.Exit(syncConnector);
            }
        }

        /// <summary>
        /// Picks the connector's step call according to the rendering mode recorded in
        /// isUsingSoftwareRendering.
        /// </summary>
        unsafe private void DirectShowStep(uint frames)
        {
            if (pConnector != null)
            {
                if (isUsingSoftwareRendering)
                {
                    DShowConnector_PipelinedStep(pConnector, frames);
                }
                else
                {
                    DShowConnector_Step(pConnector, frames);
                }
            }
        }

        /// <summary>
        /// The native value is read as TimeSpan ticks (100-nanosecond units), so 10,000,000 becomes
        /// one second. Returns zero when nothing is open.
        /// </summary>
        unsafe private TimeSpan DirectShowGetPosition()
        {
            if (pConnector != null)
            {
                return TimeSpan.FromTicks(DShowConnector_GetPosition(pConnector));
            }

            return TimeSpan.Zero;
        }

        unsafe private void DirectShowSetPosition(TimeSpan position)
        {
            if (pConnector != null)
            {
                DShowConnector_SetPosition(pConnector, position.Ticks);
            }
        }

        /// <summary>
        /// Returns 0.0 when nothing is open, whereas SpeedRatio returns 1.0 when there is no
        /// dispatcher.
        /// </summary>
        unsafe private double DirectShowGetRate()
        {
            if (pConnector != null)
            {
                return DShowConnector_GetRate(pConnector);
            }

            return 0.0;
        }

        unsafe private void DirectShowSetRate(double rate)
        {
            if (pConnector != null)
            {
                DShowConnector_SetRate(pConnector, rate);
            }
        }

        unsafe private void DirectShowSetVolume(int volume)
        {
            if (pConnector != null)
            {
                DShowConnector_SetVolume(pConnector, volume);
            }
        }

        /// <summary>
        /// Refreshes the cached videoPosition from the connector. The constructor hands this method
        /// to the AsyncDispatcher, which decides when it runs.
        /// </summary>
        unsafe private void DirectShowUpdateShadowPosition()
        {
            if (pConnector != null)
            {
                TimeSpan position = TimeSpan.FromTicks(DShowConnector_GetPosition(pConnector));
                videoPosition = position;
            }
        }

        /// <summary>
        /// Completion callback for the Position setter's work item. It commits the requested value
        /// into videoPosition and clears pendingPosition, so Position falls back to the cached
        /// value that DirectShowUpdateShadowPosition keeps refreshing.
        /// </summary>
        private void PositionChangedCallback(IAsyncResult ar)
        {
            if (pendingPosition != null)
            {
                videoPosition = pendingPosition.Value;
            }
            pendingPosition = null;
        }

        #endregion

        /// <summary>
        /// Stores the owner's callbacks and starts unmuted with volume 50. It also creates the
        /// dispatcher that every public member below checks before queuing work.
        /// </summary>
        public DirectShowThread(
            PresentImageDelegate presentImageCallback,
            GraphEventDelegate graphEventCallback,
            SetAdapterTimerStateDelegate setAdapterTimerCallback,
            OpenSucceededDelegate openSucceededCallback,
            OnClosedDelegate onClosedCallback)
        {
            internalGraphEventCallback = GraphEvent;
            this.presentCallback = presentImageCallback;
            this.graphEventCallback = graphEventCallback;
            this.setAdapterTimerCallback = setAdapterTimerCallback;
            this.openSucceededCallback = openSucceededCallback;
            this.onClosedCallback = onClosedCallback;

            currentVolume = 50;
            useTelvonexDecoders = false;

            videoState = VideoPlayerState.Closed;
            videoDuration = TimeSpan.Zero;
            syncConnector = new object();

            dshowDispatcher = new AsyncDispatcher(new ThreadStart(DirectShowUpdateShadowPosition));
        }

        /// <summary>
        /// Create and begin work item.
        /// </summary>
        /// <param name="workItem"></param>
        /// <returns></returns>
        public IAsyncResult BeginOpen(WorkItem workItem)
        {
            if (dshowDispatcher != null)
            {
                return dshowDispatcher.BeginWorkItem(workItem);
            }
            throw new InvalidOperationException("AsyncDispatcher not instantiated, make sure control is loaded.");
        }

        /// <summary>
        /// Create and begin work item.
        /// </summary>
        public IAsyncResult BeginOpen(
            string source,
            AsyncCallback callback,
            object userState,
            Point p,
            bool mpeg4Deblocking,
            H264QualityMode h264QualityMode,
            bool forceSoftwareRendering,
            bool renderAudio,
            bool useHardwareDecoding,
            uint adapterId,
            bool useDewarpingTransform,
            int dewarpOutputHeight)
        {
            // Point coordinates are cast to int, which truncates toward zero, so an X of 10.7
            // becomes 10. The dispatcher itself is also passed as an argument to DirectShowOpen.
            if (dshowDispatcher != null)
            {
                DirectShowOpenDelegate d = DirectShowOpen;
                return dshowDispatcher.BeginWorkItem(d, callback, WorkItemGroup.Undefined, userState,
                    (int)p.X,
                    (int)p.Y,
                    source,
                    dshowDispatcher,
                    mpeg4Deblocking,
                    h264QualityMode,
                    forceSoftwareRendering,
                    renderAudio,
                    useHardwareDecoding,
                    adapterId,
                    useDewarpingTransform,
                    dewarpOutputHeight);
            }
            throw new InvalidOperationException("AsyncDispatcher not instantiated, make sure control is loaded.");
        }

        /// <summary>
        /// End WorkItem.
        /// </summary>
        /// <param name="ar">Async result.</param>
        public void EndOpen(IAsyncResult ar)
        {
            // Completes an open started by either BeginOpen overload. Throws
            // InvalidOperationException when there is no dispatcher.
            if (dshowDispatcher != null)
            {
                dshowDispatcher.EndWorkItem(ar);
            }
            else
            {
                throw new InvalidOperationException("AsyncDispatcher not instantiated, make sure control is loaded.");
            }
        }

        public void Close()
        {
            if (dshowDispatcher != null)
            {
                // Queues DirectShowClose through BeginWorkItemWithClear with no callback or state,
                // so completion is reported only through onClosedCallback.
                dshowDispatcher.BeginWorkItemWithClear(new DirectShowCloseDelegate(DirectShowClose), null, null, dshowDispatcher);
            }
        }

        public string ConnectedSource
        {
            get
            {
                return currentSource;
            }
        }

        public bool UseTelvonexDecoders
        {
            get
            {
                return useTelvonexDecoders;
            }
            set
            {
                useTelvonexDecoders = value;
            }
        }

        public bool IsUsingSoftwareRendering
        {
            get
            {
                return isUsingSoftwareRendering;
            }
        }

        public VideoPlayerState State
        {
            get
            {
                return videoState;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return videoDuration;
            }
        }

        public TimeSpan Position
        {
            get
            {
                // After Position is set to 5 s, reads return 5 s at once, before the connector has
                // moved, and keep doing so until PositionChangedCallback runs.
                return (pendingPosition != null) ? pendingPosition.Value : videoPosition;
            }
            set
            {
                if (dshowDispatcher != null)
                {
                    pendingPosition = value;
                    // Tagged Exclusive | Position, with PositionChangedCallback as the completion
                    // callback that commits the value.
                    dshowDispatcher.BeginWorkItem(
                        new DirectShowSetPositionDelegate(DirectShowSetPosition),
                        new AsyncCallback(PositionChangedCallback),
                        WorkItemGroup.Exclusive | WorkItemGroup.Position,
                        null,
                        value);
                }
            }
        }

        public double SpeedRatio
        {
            get
            {
                if (dshowDispatcher != null)
                {
                    Delegate d = new DirectShowGetRateDelegate(DirectShowGetRate);
                    // DoWorkItem waits for the worker's result, so this getter blocks the caller.
                    // The returned object is unboxed to double.
                    return (double)dshowDispatcher.DoWorkItem(d, WorkItemGroup.Undefined);
                }
                return 1.0;
            }
            set
            {
                if (dshowDispatcher != null)
                {
                    Delegate d = new DirectShowSetRateDelegate(DirectShowSetRate);
                    dshowDispatcher.BeginWorkItem(d, null, WorkItemGroup.Undefined, null, value);
                }
            }
        }

        unsafe public bool IsMuted
        {
            get
            {
                return isMuted;
            }
            // The flag is always stored, but the connector volume changes only while a connector
            // is open. Muting queues -10000. Unmuting reapplies currentVolume through Volume,
            // which converts it again.
            set
            {
                isMuted = value;
                if (pConnector != null)
                {
                    if (value)
                    {
                        if (dshowDispatcher != null)
                        {
                            Delegate d = new DirectShowSetVolumeDelegate(DirectShowSetVolume);
                            dshowDispatcher.BeginWorkItem(d, null, WorkItemGroup.Undefined, null, -10000);
                        }
                    }
                    else
                    {
                        Volume = currentVolume;
                    }
                }
            }
        }

        public int Volume
        {
            get
            {
                return currentVolume;
            }
            set
            {
                currentVolume = value;
                if (!isMuted && dshowDispatcher != null)
                {
                    Delegate d = new DirectShowSetVolumeDelegate(DirectShowSetVolume);
                    // Maps the value linearly with integer math: 100 gives 0, 50 gives -2500 and 0
                    // gives -5000. Values are not clamped, so 120 gives 1000. While muted, only
                    // currentVolume changes, and setting IsMuted to false applies it later.
                    dshowDispatcher.BeginWorkItem(d, null, WorkItemGroup.Undefined, null, (value - 100) * 5000 / 100);
                }
            }
        }

        public bool HasAudio
        {
            get
            {
                return hasAudio;
            }
        }

        public void Play()
        {
            if (dshowDispatcher != null)
            {
                // Queued without waiting. DirectShowPlay takes syncConnector, so it does not
                // overlap a Cleanup that holds the lock.
                Delegate d = new ThreadStart(DirectShowPlay);
                dshowDispatcher.BeginWorkItem(d, null, WorkItemGroup.Undefined, null);
            }
        }

        public void Pause()
        {
            if (dshowDispatcher != null)
            {
                Delegate d = new ThreadStart(DirectShowPause);
                dshowDispatcher.BeginWorkItem(d, null, WorkItemGroup.Undefined, null);
            }
        }

        public void PosterFramePause()
        {
            if (dshowDispatcher != null)
            {
                Delegate d = new ThreadStart(DirectShowPosterFramePause);
                dshowDispatcher.BeginWorkItem(d, null, WorkItemGroup.Undefined, null);
            }
        }

        public void Stop()
        {
            if (dshowDispatcher != null)
            {
                Delegate d = new ThreadStart(DirectShowStop);
                dshowDispatcher.BeginWorkItem(d, null, WorkItemGroup.Undefined, null);
            }
        }

        public void Step(uint frames)
        {
            if (dshowDispatcher != null)
            {
                Delegate d = new DirectShowStepDelegate(DirectShowStep);
                dshowDispatcher.BeginWorkItem(d, null, WorkItemGroup.Undefined, null, frames);
            }
        }

        public void SetMonitorFromPoint(Point p)
        {
            if (dshowDispatcher != null)
            {
                Delegate d = new DirectShowSetMonitorFromPointDelegate(DirectShowSetMonitorFromPoint);
                // Tagged WorkItemGroup.Ignorable, unlike the other commands. Coordinates are
                // truncated to int.
                dshowDispatcher.BeginWorkItem(d, null, WorkItemGroup.Ignorable, null, (int)p.X, (int)p.Y);
            }
        }

        /// <summary>
        /// Only shuts the dispatcher down; an open connector is released through Close, not here.
        /// </summary>
        public void Shutdown()
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.Shutdown();
            }
        }

        /// <summary>
        /// Create WorkItem.
        /// </summary>
        public WorkItem CreateWorkItem(
            string source,
            AsyncCallback callback,
            object userState,
            Point p,
            bool mpeg4Deblocking,
            H264QualityMode h264QualityMode,
            bool forceSoftwareRendering,
            bool renderAudio,
            bool useHardwareDecoding,
            uint adapterId,
            bool useDewarpingTransform,
            int dewarpOutputHeight)
        {
            // Builds the same open work item as the parameter-list BeginOpen but does not start
            // it. Unlike BeginOpen, it returns null instead of throwing when there is no
            // dispatcher, so callers must check before passing the result to BeginOpen(WorkItem).
            if (dshowDispatcher != null)
            {
                DirectShowOpenDelegate d = DirectShowOpen;
                return dshowDispatcher.CreateWorkItem(d, callback, WorkItemGroup.Undefined, userState,
                    (int)p.X,
                    (int)p.Y,
                    source,
                    dshowDispatcher,
                    mpeg4Deblocking,
                    h264QualityMode,
                    forceSoftwareRendering,
                    renderAudio,
                    useHardwareDecoding,
                    adapterId,
                    useDewarpingTransform,
                    dewarpOutputHeight);
            }
            return null;
        }
    }
}
