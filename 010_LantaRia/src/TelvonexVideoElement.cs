/*
 * Hosts DirectShow-decoded video in a WPF Image, showing frames through a D3DImage for hardware
 * surfaces or a WriteableBitmap for software frames. A DirectShowThread does the decoding and
 * calls back through delegates kept in fields (present, graph event, adapter timer, open
 * succeeded, closed), and each callback that touches the UI moves itself onto the dispatcher
 * first. Hardware frames reach the screen in one of two ways: the latest surface pointer is stored
 * for a CompositionTarget.Rendering hook, or the render is invoked directly at a chosen dispatcher
 * priority. Opens and closes are serialized by isClosingLock and isClosing. An open requested
 * during a close is queued and started from OnClosed, and OpenSucceeded then picks the Image
 * source and installs the rendering hook.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.ComponentModel;
using log4net;

namespace LantaRia
{
    public class TelvonexVideoElement : Image
    {
        /// <summary>
        /// One logger is shared by all instances. Messages go through AddLoggingEvent, which tags
        /// each one with the instance's own id.
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(TelvonexVideoElement));

        /// <summary>
        /// Created once in the constructor and used as the Image source whenever frames arrive as
        /// native Direct3D surfaces. Surfaces are attached to it with SetBackBuffer under TryLock.
        /// </summary>
        private D3DImage d3dImage;
        /// <summary>
        /// Null until CreateDirectShowHandler runs and again after CleanUp. Most members copy it
        /// into a local before checking it, so the reference that was checked is the one that gets
        /// called.
        /// </summary>
        private DirectShowThread directShowHandler;

        /// <summary>
        /// These delegates are created once in the constructor and handed to the handler. Several
        /// methods re-dispatch themselves by passing the same instance to Dispatcher.Invoke or
        /// BeginInvoke.
        /// </summary>
        private DirectShowThread.GraphEventDelegate graphEventCallback;
        private DirectShowThread.PresentImageDelegate presentCallback;
        private DirectShowThread.SetAdapterTimerStateDelegate adapterTimerCallback;
        private DirectShowThread.OpenSucceededDelegate openSucceededCallback;
        private DirectShowThread.OnClosedDelegate onClosedCallback;
        private BeginOpenWorkItemDelegate beginOpenWorkItemCallback;

        /// <summary>
        /// Guards isClosing and workItemInQueue. Opens, Close, OnClosed and every playback command
        /// take it.
        /// </summary>
        private object isClosingLock;
        /// <summary>
        /// True from Close until the handler reports completion through OnClosed. While it is set,
        /// playback commands are ignored, BeginOpen queues instead of opening, and OpenSucceeded
        /// refuses.
        /// </summary>
        private bool isClosing;
        /// <summary>
        /// Holds at most one pending open. A second BeginOpen during the same close replaces the
        /// first, and Close clears it.
        /// </summary>
        private WorkItem workItemInQueue;

        // Set by user
        private bool mpeg4Deblocking = false;
        private H264QualityMode h264QualityMode = H264QualityMode.Dynamic;
        /// <summary>
        /// WPF rendering tier, taken from the high word of RenderCapability.Tier, where 0 means no
        /// hardware acceleration. It is static, so every element shares it, and TierChangedHandler
        /// updates it.
        /// </summary>
        private static int tier;
        /// <summary>
        /// A 0/1 flag. PresentForWPFRenderingImage sets it and the Rendering handler clears it with
        /// Interlocked.Exchange, so each presented frame is drawn at most once.
        /// </summary>
        private int hasNewFrameArrived;
        /// <summary>
        /// The most recent surface handed over on the WPF-rendering path. A newer frame overwrites
        /// an undrawn one, so only the latest frame per UI pass is shown.
        /// </summary>
        private IntPtr presentSurfacePtr;
        /// <summary>
        /// RenderingTime of the last software pass. It is used to skip repeated Rendering callbacks
        /// that carry the same time.
        /// </summary>
        private TimeSpan lastRenderImage;
        private DispatcherTimer adapterTimer;
        private EventHandler renderHardwareHandler;
        /// <summary>
        /// Counts consecutive D3DImage update failures so that logging stops after a few. It is
        /// reset on success and whenever a hardware hook is added.
        /// </summary>
        private int exceptionCounter;
        /// <summary>
        /// Records that a TryLock failure has already been logged, so a run of failed locks
        /// produces one message.
        /// </summary>
        private bool hasLoggedTryLock3dImage = false;
        /// <summary>
        /// How long TryLock waits for the D3DImage before the frame, or the CleanUp detach, is
        /// skipped.
        /// </summary>
        private static TimeSpan lockTimeout = TimeSpan.FromSeconds(5);

        private bool forceSoftwareRendering;
        private EventHandler renderSoftwareHandler;
        /// <summary>
        /// Created in OpenSucceeded at the stream's size when the handler decodes in software. It
        /// becomes the Image source, and RenderSoftwareImage copies each new frame into it.
        /// </summary>
        private WriteableBitmap softwareFrameBuffer;
        /// <summary>
        /// Covers the whole software frame (0, 0, width, height), so every copy marks the full
        /// bitmap as changed.
        /// </summary>
        private Int32Rect softwareDirtyRegion;
        private RenderHardwareImageDelegate renderHardwareImageCallback;
        /// <summary>
        /// Chooses what PresentImage does with a new surface: store it for the Rendering hook, or
        /// invoke a render synchronously on the UI thread.
        /// </summary>
        private RenderHardwareImageStrategyDelegate renderHardwareImageStrategyCallback;

        private bool useHardwareDecoding = false;
        private uint adapterId = 0;
        private DependencyPropertyChangedEventHandler frontBufferAvailableChangedEventHandler;
        private bool useTelvonexDecoders = false;
        private int currentVolume;
        private bool isMuted;
        private bool renderAudio = true;
        private bool openSucceeded;
        private bool useDewarpingTransform = false;
        /// <summary>
        /// Forwarded with every open, together with useDewarpingTransform.
        /// </summary>
        private int dewarpOutputHeight = 768;
        /// <summary>
        /// Used only by the dispatch strategies. The WPF-rendering strategy sets it to Invalid
        /// because that path never invokes the dispatcher.
        /// </summary>
        private DispatcherPriority renderHardwareImagePriority = DispatcherPriority.Render;
        private RenderHardwareStrategy renderHardwareStrategy;

        /// <summary>
        /// Per-process counter that gives each instance a distinct log id, such as AVE1 for the
        /// first element created.
        /// </summary>
        private static int logId = 0;
        private string instanceLogId;

        private delegate void BeginOpenWorkItemDelegate(WorkItem workItem);
        #region PlayerEventHandler

        //! Event handler for player events that can be listened to on the VideoPlayerElement
        /*! \param sender The object causing the event to occur
         *  \param args An object containing applicable data for the event, may be null
         * */
        public delegate void GraphErrorHandler(object sender, GraphErrorArgs args);
        public event GraphErrorHandler GraphError;

        //! Event raised when the buffering status of the player changes.
        /*! \param sender The object causing the event to occur
         *  \param args An object containing buffering status, true means buffering, false means buffer empty
         * */
        public delegate void BufferingChangedHandler(object sender, BufferingChangedEventArgs args);
        public event BufferingChangedHandler BufferingChanged;

        //! Event raised when the state of the player has changed.
        /*! \param sender The object causing the event to occur
         *  \param args An object containing state changed
         * */
        public delegate void GraphStateChangedHandler(object sender, GraphStateChangedEventArgs args);
        public event GraphStateChangedHandler StateChanged;

        //! Event raised when the player reach the end of stream
        /*! \param sender The object causing the event to occur
         *  \param args Empty event args
         * */
        public event EventHandler MediaEnded;

        //! Event raised when the minimum quality change is detected. Applies only for H.264 and MPEG-4 streams.
        /*! \param sender The object causing the event to occur
         *  \param args Empty event args
         * */
        public event EventHandler QualityChanged;

        /// <summary>
        /// Event raised when a single step/advance has completed when in a paused/step state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public delegate void GraphStepCompletedHandler(object sender, GraphStepCompletedEventArgs args);
        public event GraphStepCompletedHandler StepCompleted;

        /// <summary>
        /// Event raised when the front buffer availibility state has changed
        /// </summary>
        /// <param name="sender">The element raising the event</param>
        /// <param name="args">Always empty event args</param>
		public event EventHandler FrontBufferAvailableChanged;

		/// <summary>
		/// Receives graph events from the handler and turns each known code into one of the public
		/// events. Codes not listed are ignored. A call from another thread is re-posted
		/// asynchronously to the UI thread before anything is raised, so subscribers always run on
		/// the dispatcher thread.
		/// </summary>
		private void GraphEvent(int evCode, int param1, int param2)
		{
            // Make sure we are always called from the ui thread
            try
            {
                if(!this.Dispatcher.CheckAccess())
                {
                    // BeginInvoke takes the first argument separately and the rest as an array, so
                    // the re-posted call receives (evCode, param1, param2) in the original order.
                    object[] args = new object[2];
                    args[0] = param1;
                    args[1] = param2;
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, graphEventCallback, evCode, args);
                    return;
                }

                // The typed code is passed into GraphErrorArgs. The switch itself still compares
                // the raw integer.
                GraphEventCode eventCode = (GraphEventCode)evCode;

                switch (evCode)
                {
                case (int)GraphEventCode.EC_COMPLETE:
                    {
                        //DirectShow raise EC_COMPLETE when local file playback ends.
                        if (this.MediaEnded != null)
                        {
                            this.MediaEnded(this, EventArgs.Empty);
                        }
                        break;
                    }
                case (int)GraphEventCode.EC_USERABORT:
                    {
                        // Null checks on each event skip raising it when there are no subscribers.
                        if (this.GraphError != null)
                        {
                            // A user abort carries no error value, so zero is reported.
                            this.GraphError(this, new GraphErrorArgs(eventCode, 0));
                        }
                        break;
                    }
                case (int)GraphEventCode.EC_ERRORABORT:
                case (int)GraphEventCode.EC_ERRORABORTEX:
                case (int)GraphEventCode.EC_STREAM_ERROR_STOPPED:
                case (int)GraphEventCode.EC_STREAM_ERROR_STILLPLAYING:
                case (int)GraphEventCode.EC_AUDIO_RENDER_ERROR:
                case (int)GraphEventCode.EC_ERROR_STILLPLAYING:
                    {
                        // For these error codes param1 carries the error value reported to
                        // subscribers.
                        if (this.GraphError != null)
                        {
                            this.GraphError(this, new GraphErrorArgs(eventCode, param1));
                        }
                        break;
                    }
                // General specific video error
                case (int)GraphEventCode.AVE_VIDEO_ERROR:
                // Simulcast specific error
                case (int)GraphEventCode.AVE_SIMULCAST_ERROR:
                    {
                        if (this.GraphError != null)
                        {
                            this.GraphError(this, new GraphErrorArgs(eventCode, param1));
                        }
                        break;
                    }

                case (int)GraphEventCode.AVE_BUFFERING_CHANGED:
                    {
                        if (this.BufferingChanged != null)
                        {
                            // Any nonzero param1 means buffering has started, so 1 gives true and
                            // 0 gives false.
                            this.BufferingChanged(this, new BufferingChangedEventArgs(param1 != 0 ? true : false));
                        }
                        break;
                    }
                case (int)GraphEventCode.AVE_QUALITY_CHANGED:
                    {
                        if (this.QualityChanged != null)
                        {
                            this.QualityChanged(this, EventArgs.Empty);
                        }
                        break;
                    }
                case (int)GraphEventCode.AVE_STATE_UPDATE:
                    {
                        if (this.StateChanged != null)
                        {
                            // param1 is cast directly to VideoPlayerState, so the handler's
                            // numeric codes must match that enum.
                            this.StateChanged(this, new GraphStateChangedEventArgs((VideoPlayerState)param1));
                        }
                        break;
                    }
                case (int)GraphEventCode.AVE_STEP_COMPLETE:
                    {
                        if(this.StepCompleted != null)
                        {
                            // Any nonzero param1 is reported as true.
                            this.StepCompleted(this, new GraphStepCompletedEventArgs(param1 != 0 ? true : false));
                        }
                        break;
                    }
                }
            }
            catch(Exception e)
		    {
                // Exceptions from subscribers are logged as warnings here, so they do not
                // propagate into the dispatcher or back to the handler.
                LogWarning("Exception in GraphEvent. Exception: {0}", e.Message);
            }
        }
        #endregion

        #region Logging

        /// <summary>
        /// Log a debug message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        private void LogDebug(string message, params object[] args)
        {
            // The message is a composite format string. For example, ("Begins opens {0}.",
            // "a.mp4") logs "Begins opens a.mp4.".
            AddLoggingEvent(log4net.Core.Level.Debug, string.Format(message, args));
        }

        /// <summary>
        /// Log an information message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        private void LogInfo(string message, params object[] args)
        {
            AddLoggingEvent(log4net.Core.Level.Info, string.Format(message, args));
        }

        /// <summary>
        /// Log a warning message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        private void LogWarning(string message, params object[] args)
        {
            AddLoggingEvent(log4net.Core.Level.Warn, string.Format(message, args));
        }

        /// <summary>
        /// Log an error message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        private void LogError(string message, params object[] args)
        {
            AddLoggingEvent(log4net.Core.Level.Error, string.Format(message, args));
        }

        /// <summary>
        /// Builds the log4net event by hand instead of calling log.Debug and similar methods, so
        /// that each event carries a property set. Every key is present, and only objectId holds a
        /// value: this instance's id, such as AVE1.
        /// </summary>
        private void AddLoggingEvent(log4net.Core.Level logLevel, string message)
        {
            log4net.Util.PropertiesDictionary properties = new log4net.Util.PropertiesDictionary();

            properties["contextStack"] = "";
            properties["file"] = "";
            properties["line"] = "";
            properties["method"] = "";
            properties["objectId"] = instanceLogId;
            properties["category"] = "";

            log4net.Core.LoggingEventData logEventData = new log4net.Core.LoggingEventData();

            // The timestamp is taken when the event is built, on whatever thread is logging.
            logEventData.TimeStamp = DateTime.Now;
            logEventData.Level = logLevel;
            logEventData.LoggerName = log.Logger.Name;
            logEventData.Properties = properties;
            logEventData.Message = message;

            log.Logger.Log(new log4net.Core.LoggingEvent(logEventData));
        }
        #endregion

        #region Dispatcher rendering
        /// <summary>
        /// Switches to a dispatch strategy. The Rendering hook is removed first because frames will
        /// now be pushed by PresentForDispatchRenderingImage rather than pulled each UI pass.
        /// </summary>
        private void SetDispatchPriority(DispatcherPriority priority)
        {
            RemoveRenderingHook();

            renderHardwareImagePriority = priority;
            renderHardwareImageStrategyCallback = new RenderHardwareImageStrategyDelegate(PresentForDispatchRenderingImage);
        }

        /// <summary>
        /// Called by the handler, possibly from its own thread, for every new hardware frame. It
        /// forwards the frame to whichever strategy is currently selected.
        /// </summary>
        private void PresentImage(IntPtr frame)
        {
            renderHardwareImageStrategyCallback(frame);
        }

        /// <summary>
        /// Stores the pointer before raising the flag, so the Rendering handler never sees the flag
        /// set without the matching surface. Both writes are atomic, and the handler's thread does
        /// not wait for the UI.
        /// </summary>
        private void PresentForWPFRenderingImage(IntPtr frame)
        {
            Interlocked.Exchange(ref presentSurfacePtr, frame);
            Interlocked.Exchange(ref hasNewFrameArrived, 1);
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the presenting thread blocks until the UI thread
        /// has attached the surface at the chosen priority.
        /// </summary>
        private void PresentForDispatchRenderingImage(IntPtr frame)
        {
            d3dImage.Dispatcher.Invoke(renderHardwareImagePriority, renderHardwareImageCallback, frame);
        }

        private delegate void RenderHardwareImageDelegate(IntPtr frame);
        private delegate void RenderHardwareImageStrategyDelegate(IntPtr frame);
        /// <summary>
        /// Attaches a native Direct3D9 surface to the D3DImage and marks the whole image dirty.
        /// Nothing happens while the front buffer is unavailable or the pointer is zero.
        /// </summary>
        private void RenderHardwareImage(IntPtr surfacePtr)
        {
            if (d3dImage.IsFrontBufferAvailable && surfacePtr != IntPtr.Zero)
            {
                bool hasLock = false;
                try
                {
                    // TryLock waits up to lockTimeout. If the lock is not obtained, the frame is
                    // dropped and the next one is tried.
                    hasLock = d3dImage.TryLock(lockTimeout);
                    LogLockResult(hasLock);

                    if (!hasLock)
                    {
                        return;
                    }

                    // "surfacePtr" is the pointer to our native Direct3D surface
                    d3dImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, surfacePtr);

                    // PixelWidth and PixelHeight reflect the back buffer just set, so the dirty
                    // rect always covers the full new surface.
                    var dirtyRegion = new Int32Rect(0, 0, d3dImage.PixelWidth, d3dImage.PixelHeight);
                    d3dImage.AddDirtyRect(dirtyRegion);

                    // A successful update re-enables exception logging.
                    exceptionCounter = 0;
                }
                catch (Exception exception)
                {
                    // Failures 1 to 5 are each logged as the counter goes from 0 to 5. At 5, one
                    // "not logging" message is written and the counter becomes 6. After that,
                    // nothing is logged until a success resets the counter to 0.
                    if (exceptionCounter < 5)
                    {
                        LogWarning("D3DImage update exception: {0}", exception);
                        exceptionCounter++;
                    }

                    if (exceptionCounter == 5)
                    {
                        LogWarning("D3DImage update exception: Not logging any more exceptions until successful.");
                        exceptionCounter++;
                    }
                }
                finally
                {
                    // Unlock runs only when TryLock succeeded, including when SetBackBuffer or
                    // AddDirtyRect throws.
                    if (hasLock)
                    {
                        d3dImage.Unlock();
                    }
                }
            }
        }

        /// <summary>
        /// CompositionTarget.Rendering handler for the WPF-rendering strategy, run once per UI
        /// pass.
        /// </summary>
        private void RenderHardwareImage(object sender, EventArgs e)
        {
            RenderingEventArgs args = (RenderingEventArgs)e;
            // Exchange reads and clears the flag in one step. A frame that arrives during the
            // render raises it again and is drawn on the next pass rather than lost.
            if (!d3dImage.IsFrontBufferAvailable || Interlocked.Exchange(ref hasNewFrameArrived, 0) == 0)
            {
                return;
            }

            RenderHardwareImage(presentSurfacePtr);
        }

        /// <summary>
        /// Logs the first failed lock in a run and then, on the next success, logs that the flag
        /// was cleared. Repeated failures or repeated successes log nothing.
        /// </summary>
        private void LogLockResult([MarshalAs(UnmanagedType.U1)] bool hasLock)
        {
            if(!hasLock && !hasLoggedTryLock3dImage)
            {
                LogDebug("Couldn't get lock on 3DImage.");
                hasLoggedTryLock3dImage = true;
            }
            else if(hasLoggedTryLock3dImage && hasLock)
            {
                LogDebug("Reseting log 3dImage lock flag.");
                hasLoggedTryLock3dImage = false;
            }
        }
        #endregion

        /// <summary>
        /// CompositionTarget.Rendering handler used when the handler decodes in software. It copies
        /// the newest frame into the WriteableBitmap.
        /// </summary>
        private void RenderSoftwareImage(object sender, EventArgs e)
        {
            RenderingEventArgs args = (RenderingEventArgs)e;
            if (directShowHandler != null)
            {
                // WPF can raise Rendering more than once for the same frame. Comparing
                // RenderingTime limits the copy to once per distinct frame.
                if (lastRenderImage != args.RenderingTime)
                {
                    if(directShowHandler.HasNewSoftwareFrame)
                    {
                        // Lock gives access to BackBuffer. The handler writes the frame straight
                        // into that memory, and AddDirtyRect followed by Unlock publishes it to
                        // the UI.
                        softwareFrameBuffer.Lock();
                        IntPtr p = softwareFrameBuffer.BackBuffer;
                        directShowHandler.RetreiveBackBuffer(p);
                        softwareFrameBuffer.AddDirtyRect(softwareDirtyRegion);
                        softwareFrameBuffer.Unlock();
                    }

                    lastRenderImage = args.RenderingTime;
                }
            }
        }

        /// <summary>
        /// This event is triggered whenever the IsFrontBufferAvailable property changes.
        /// </summary>
        private void HandleIsFrontBufferAvailableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The front buffer becomes unavailable when the Direct3D device is lost. The Rendering
            // hook is removed then and re-added when the buffer returns, so no frames are drawn in
            // between.
            if (d3dImage.IsFrontBufferAvailable)
            {
                LogInfo("FrontBufferAvailableChanged: Front buffer is available.");
                AddRenderingHook();
            }
            else
            {
                LogInfo("FrontBufferAvailableChanged: Front buffer isn't available.");
                RemoveRenderingHook();
            }

            // Notify any external user of the control
            if(FrontBufferAvailableChanged != null)
            {
                // External subscribers are notified after the hook has been updated.
                FrontBufferAvailableChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// This periodically updates the native code with the location of the control.
        /// </summary>
        private void AdapterTimerUpdate(object sender, EventArgs args)
        {
            try
            {
                // The element's top-left corner in screen coordinates is sent to the handler.
                // PointToScreen throws InvalidOperationException when the element is not connected
                // to a presentation source, and that case is only logged.
                Point relativeLocation = new Point(0, 0);
                Point location = this.PointToScreen(relativeLocation);
                // A local copy is used because CleanUp may set the field to null.
                DirectShowThread t = directShowHandler;
                if (t != null)
                {
                    t.SetMonitorFromPoint(location);
                }
            }
            catch(InvalidOperationException exception)
            {
                LogWarning("InvalidOperationException in AdapterTimerUpdate. Message: {0}", exception.Message);
            }
        }

        private void HandleLoaded(object sender, RoutedEventArgs args)
        {
            LogInfo("Control Loaded");
            // Re-creates the handler after an unload, since CleanUp set it to null. The call has
            // no effect if the handler already exists.
            CreateDirectShowHandler();
        }

        private void HandleUnloaded(object sender, RoutedEventArgs args)
        {
            LogInfo("Unloading control");
            // Unloading releases the handler and the D3DImage surface through CleanUp.
            CleanUp();
        }

        /// <summary>
        /// Subscribes the matching per-frame handler. The dispatch strategies need no hook in
        /// hardware mode, so it returns early unless the WPF-rendering strategy is selected or the
        /// handler is decoding in software.
        /// </summary>
        private void AddRenderingHook()
        {
            if(renderHardwareStrategy != RenderHardwareStrategy.WPFRendering &&
               !directShowHandler.IsUsingSoftwareRendering)
            {
                return;
            }

            // Taken so that the handler check and subscription cannot interleave with Close or an
            // open.
            Monitor.Enter(isClosingLock);
            try
            {
                // This is probably too late when unloading.
                if (directShowHandler == null)
                {
                    LogInfo("AddRenderingHook - No Rendering hook added.");
                    return;
                }

                // Software decoding uses the bitmap copier whatever strategy is selected.
                if (directShowHandler.IsUsingSoftwareRendering)
                {
                    // Request hook when a new frame is rendered
                    CompositionTarget.Rendering += renderSoftwareHandler;
                }
                else
                {
                    // A fresh hook starts with exception logging enabled.
                    exceptionCounter = 0;

                    // Request a hook when so we can deliver a new image to D3DImage each time the UI is rendered.
                    CompositionTarget.Rendering += renderHardwareHandler;
                }
            }
            finally
            {
                Monitor.Exit(isClosingLock);
            }
        }

        /// <summary>
        /// Removing a delegate that is not subscribed has no effect, so callers call this freely
        /// before re-adding a hook.
        /// </summary>
        private void RemoveRenderingHook()
        {
            CompositionTarget.Rendering -= renderSoftwareHandler;
            CompositionTarget.Rendering -= renderHardwareHandler;
        }

        /// <summary>
        /// Invoked by the handler when a close finishes. On the UI thread, it clears isClosing and
        /// starts any open queued during the close.
        /// </summary>
        private void OnClosed()
        {
            // Make sure we are on the ui thread.
            if (!this.CheckAccess())
            {
                // Synchronous Invoke, so the handler's thread waits until the queued open has been
                // handed over.
                this.Dispatcher.Invoke(DispatcherPriority.Render, onClosedCallback);
                return;
            }

            Monitor.Enter(isClosingLock);
            try
            {
                isClosing = false;
                // The queued item is taken and the field cleared in one locked step, so the item
                // is started only once.
                WorkItem workItem = workItemInQueue;
                workItemInQueue = null;

                if(workItem != null)
                {
                    LogDebug("Begins open queued work item.");
                    // The lock is still held here. BeginOpenWorkItem takes it again on the same
                    // thread, which Monitor allows, and sees isClosing already false.
                    BeginOpenWorkItem(workItem);
                }
            }
            finally
            {
                Monitor.Exit(isClosingLock);
            }
        }

        /// <summary>
        /// Lets the handler switch the 500 ms adapter timer on and off. A DispatcherTimer must be
        /// changed on its own thread, so calls from elsewhere are marshaled synchronously.
        /// </summary>
        private void SetAdapterTimerState([MarshalAs(UnmanagedType.U1)] bool isEnabled)
        {
            // Make sure we are on the ui thread.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Render, adapterTimerCallback, isEnabled);
                return;
            }

            adapterTimer.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Creates the handler once. The cached mute, volume and decoder settings are pushed into
        /// it, so values set while no handler existed take effect.
        /// </summary>
        private void CreateDirectShowHandler()
        {
            // Create directshow object here since we now need a valid ui thread context to marshal back to
            if (directShowHandler == null)
            {
                directShowHandler = new DirectShowThread(presentCallback,
                                                         graphEventCallback,
                                                         adapterTimerCallback,
                                                         openSucceededCallback,
                                                         onClosedCallback);
                directShowHandler.UseTelvonexDecoders = useTelvonexDecoders;
                directShowHandler.IsMuted = isMuted;
                directShowHandler.Volume = currentVolume;
            }
        }

        /// <summary>
        /// Starts an open directly on the handler, with all current settings and the element's
        /// screen position. It throws when the handler does not exist yet.
        /// </summary>
        private IAsyncResult BeginOpenInternal(string source, AsyncCallback callback, object userState)
        {
            // The hook for the previous stream is removed. OpenSucceeded adds the hook for the new
            // stream.
            RemoveRenderingHook();

            if (directShowHandler != null)
            {
                Point relativeLocation = new Point(0, 0);
                Point location = this.PointToScreen(relativeLocation);

                // For example, on tier 0, or with ForceSoftwareRendering set, the flag is 1, so
                // the open is requested with poster-frame pause set to true.
                int hasPosterFramePause =
                    (tier == 0 || this.forceSoftwareRendering) ? 1 : 0;

                LogDebug("Begins opens {0}.", source);
                return directShowHandler.BeginOpen(source, callback, userState, location, mpeg4Deblocking, h264QualityMode, hasPosterFramePause != 0, renderAudio, useHardwareDecoding, adapterId, useDewarpingTransform, dewarpOutputHeight);
            }

            throw new InvalidOperationException("AsyncDispatcher not instantiated, make sure control is loaded.");
        }

        /// <summary>
        /// Starts a queued open on the UI thread. If another Close has begun since the item was
        /// queued, the item is dropped.
        /// </summary>
        private void BeginOpenWorkItem(WorkItem workItem)
        {
            // Make sure we are on the ui thread.
            if(!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Render, beginOpenWorkItemCallback, workItem);
                return;
            }

            RemoveRenderingHook();

            Monitor.Enter(isClosingLock);
            try
            {
                // No new open when closing
                if(isClosing)
                {
                    return;
                }

                if (directShowHandler != null)
                {
                    directShowHandler.BeginOpen(workItem);
                }
            }
            finally
            {
                Monitor.Exit(isClosingLock);
            }
        }

        /// <summary>
        /// Called by the handler once the stream's size and decoding mode are known. It returns
        /// null on success, or the exception to report, and never throws to the handler.
        /// </summary>
        private Exception OpenSucceeded(int width, int height, [MarshalAs(UnmanagedType.U1)] bool isUsingSoftware)
        {
            // Checked before marshaling, so an open that finishes after Close started is refused
            // without waiting on the UI thread.
            Monitor.Enter(isClosingLock);
            try
            {
                if(isClosing)
                {
                    return new QuaraVel("Can't open while closing", 2, ZenteLin.AVE, null);
                }
            }
            finally
            {
                Monitor.Exit(isClosingLock);
            }

            // Make sure we are on the ui thread.
            if (!this.CheckAccess())
            {
                // Together with width, this array gives the dispatched call (width, height,
                // isUsingSoftware). The nested call returns the exception, which is passed back.
                object[] args = new object[2];
                args[0] = height;
                args[1] = isUsingSoftware;
                return (Exception)this.Dispatcher.Invoke(DispatcherPriority.Render, openSucceededCallback, width, args);
            }

            try
            {
                if (isUsingSoftware)
                {
                    // At 96 dpi one pixel equals one device-independent unit, so the bitmap's
                    // Width and Height equal its pixel size. For example, a 640x480 stream gives
                    // Width 640.
                    const double dpiXAndY = 96.0;
                    var pixelFormat = PixelFormats.Bgr32;

                    softwareFrameBuffer = new WriteableBitmap(width,
                                                              height,
                                                              dpiXAndY,
                                                              dpiXAndY,
                                                              pixelFormat,
                                                              null);
                    var dirtyRegion = new Int32Rect(0, 0, width, height);
                    softwareDirtyRegion = dirtyRegion;
                    // base.Source is set directly because this class's own Source property throws.
                    base.Source = (ImageSource)softwareFrameBuffer;
                }
                else
                {
                    // In hardware mode the D3DImage is the source, and its surface arrives later
                    // through PresentImage.
                    base.Source = d3dImage;
                }

                // Removing first ensures at most one subscription of each handler after a reopen.
                RemoveRenderingHook();
                AddRenderingHook();

                // SelectRenderHardwareStrategy uses this flag to decide whether a hook may be
                // added immediately.
                openSucceeded = true;

                return null;
            }
            catch (Exception exception)
            {
                return exception;
            }
        }

        /// <summary>
        /// Keeps the shared tier current when the rendering tier changes, for example after a
        /// display change. Later opens use the new value for poster-frame pause.
        /// </summary>
        private static void TierChangedHandler(object sender, EventArgs arg)
        {
            tier = RenderCapability.Tier >> 16;
            log.InfoFormat("Tier changed {0}", tier);
        }

        #region Constructor
        /// <summary>
        /// Reads the tier once for all instances and subscribes to later changes. The subscription
        /// is static and lasts for the process.
        /// </summary>
        static TelvonexVideoElement()
        {
            tier = RenderCapability.Tier >> 16;
            RenderCapability.TierChanged += TierChangedHandler;
        }

        public TelvonexVideoElement()
        {
            // Interlocked.Increment gives each instance a distinct number even when elements are
            // created on several threads.
            instanceLogId = string.Format("AVE{0}", Interlocked.Increment(ref logId));

            isClosingLock = new object();
            isClosing = false;

            d3dImage = new D3DImage();
            // The D3DImage is the initial source. OpenSucceeded swaps it for the bitmap in
            // software mode.
            base.Source = d3dImage;

            frontBufferAvailableChangedEventHandler = new DependencyPropertyChangedEventHandler(HandleIsFrontBufferAvailableChanged);
            hasLoggedTryLock3dImage = false;
            d3dImage.IsFrontBufferAvailableChanged += frontBufferAvailableChangedEventHandler;

            renderHardwareImageCallback = new RenderHardwareImageDelegate(RenderHardwareImage);

            // Starts on the WPF-rendering path: frames are stored for the Rendering hook and no
            // dispatcher priority is used.
            renderHardwareImagePriority = DispatcherPriority.Invalid;
            renderHardwareImageStrategyCallback = new RenderHardwareImageStrategyDelegate(PresentForWPFRenderingImage);

            // Avoid throwing exceptions on ui thread in design mode.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // In design mode none of these delegates, timers or the handler are created, so
                // the element renders nothing and playback members find no handler.
                presentCallback = new DirectShowThread.PresentImageDelegate(PresentImage);
                graphEventCallback = new DirectShowThread.GraphEventDelegate(GraphEvent);
                adapterTimerCallback = new DirectShowThread.SetAdapterTimerStateDelegate(SetAdapterTimerState);
                openSucceededCallback = new DirectShowThread.OpenSucceededDelegate(OpenSucceeded);
                onClosedCallback = new DirectShowThread.OnClosedDelegate(OnClosed);
                beginOpenWorkItemCallback = new BeginOpenWorkItemDelegate(BeginOpenWorkItem);

                renderHardwareHandler = new EventHandler(RenderHardwareImage);
                renderSoftwareHandler = new EventHandler(RenderSoftwareImage);

                // Fires every 500 ms only while the handler has enabled it through
                // SetAdapterTimerState.
                adapterTimer = new DispatcherTimer();
                adapterTimer.Tick += new EventHandler(AdapterTimerUpdate);
                TimeSpan timerInterval = TimeSpan.FromMilliseconds(500);
                adapterTimer.Interval = timerInterval;

                //The following must be set or we will never know when to clean up.
                Loaded += new RoutedEventHandler(HandleLoaded);
                Unloaded += new RoutedEventHandler(HandleUnloaded);

                // We create direct show object when we have ui context, otherwise native code would fail on BeginOpen
                CreateDirectShowHandler();
            }
        }
        #endregion

        /// <summary>
        /// Asynchronously set the video source and start loading the video.
        /// The first image is always presented after long video buffering, so
        /// this may take a while.
        /// </summary>
        /// <param name="source">Uri to the source video.</param>
        public IAsyncResult BeginOpen(string source, AsyncCallback callback, object userState)
        {
            // Runs under isClosingLock, so the isClosing test and the queueing or starting of the
            // open cannot interleave with Close or OnClosed.
            Monitor.Enter(isClosingLock);
            try
            {
                // If we are currently closing, add an open work item to queue
                if (isClosing)
                {
                    LogDebug("Closing in progress, creating new work item to queue.");
                    Point relativeLocation = new Point(0, 0);
                    Point location = this.PointToScreen(relativeLocation);

                    // The same settings as BeginOpenInternal are captured now, so the queued open
                    // uses the values current at the time of the request, not at the time the
                    // close finishes.
                    int hasPosterFramePause =
                        (tier == 0 || this.forceSoftwareRendering) ? 1 : 0;
                    bool posterFramePause = (byte)hasPosterFramePause != 0;

                    WorkItem workItem = directShowHandler.CreateWorkItem(source, 
                        callback, 
                        userState, 
                        location,
                        mpeg4Deblocking, 
                        h264QualityMode, 
                        posterFramePause, 
                        renderAudio,
                        useHardwareDecoding,
                        adapterId,
                        useDewarpingTransform,
                        dewarpOutputHeight);

                    // The returned work item serves as the caller's IAsyncResult for EndOpen.
                    workItemInQueue = workItem;
                    return workItem;
                }

                // Begin open internal when not closing.
                return BeginOpenInternal(source, callback, userState);
            }
            finally
            {
                Monitor.Exit(isClosingLock);
            }
        }

        public void EndOpen(IAsyncResult ar)
        {
            // Passes the result to the handler's EndOpen, which completes the asynchronous open.
            DirectShowThread d = directShowHandler;
            if(d != null)
            {
                d.EndOpen(ar);
            }
            else
            {
                throw new InvalidOperationException("AsyncDispatcher not instantiated, make sure control is loaded.");
            }
        }

        /// <summary>
        /// Starts an asynchronous close. A pending queued open is discarded, and isClosing stays
        /// set until the handler calls OnClosed.
        /// </summary>
        public void Close()
        {
            Monitor.Enter(isClosingLock);
            try
            {
                workItemInQueue = null;

                // Not sure if this is the right thing to do here but seeems like a logic thing to do.
                RemoveRenderingHook();

                DirectShowThread d = directShowHandler;
                if (d != null)
                {
                    // isClosing is set only when a handler exists. Without a handler there is
                    // nothing to wait for and no OnClosed will come.
                    isClosing = true;
                    openSucceeded = false;
                    d.Close();
                }
            }
            finally
            {
                Monitor.Exit(isClosingLock);
            }
        }

		/// <summary>
		/// Returns the strategy last passed to SelectRenderHardwareStrategy.
		/// </summary>
		public RenderHardwareStrategy SelectedRenderHardwareStrategy
		{
			get
			{
				return renderHardwareStrategy;
			}
		}

        /// <summary>
        /// Chooses how hardware frames reach the D3DImage. WPFRendering pulls the newest frame once
        /// per UI pass. The three dispatch strategies push every frame synchronously at Send,
        /// Normal or Render priority.
        /// </summary>
        public void SelectRenderHardwareStrategy(RenderHardwareStrategy strategy)
        {
            renderHardwareStrategy = strategy;

            switch(strategy)
            {
                case RenderHardwareStrategy.WPFRendering:
                {
                    // A hook is added only for a stream that is open and not closing. Otherwise
                    // OpenSucceeded adds it later.
                    if(openSucceeded && !isClosing)
                    {
                        AddRenderingHook();
                    }

                    renderHardwareImagePriority = DispatcherPriority.Invalid;
                    renderHardwareImageStrategyCallback = new RenderHardwareImageStrategyDelegate(PresentForWPFRenderingImage);
                    break;
                }
                case RenderHardwareStrategy.HighDispatchPriority:
                {
                    SetDispatchPriority(DispatcherPriority.Send);
                    break;
                }
                case RenderHardwareStrategy.NormalDispatchPriority:
                {
                    SetDispatchPriority(DispatcherPriority.Normal);
                    break;
                }
                case RenderHardwareStrategy.LowDispatchPriority:
                {
                    // The low-priority strategy uses Render, the priority at which WPF itself
                    // renders, rather than a lower level.
                    SetDispatchPriority(DispatcherPriority.Render);
                    break;
                }
            }
        }

		/// <summary>
		/// This function should be called whenever the player control is no longer used. 
		/// </summary>
		public void CleanUp()
		{
            // Final teardown: hooks, the front-buffer handler and the timer are detached, the
            // surface is released, and the handler is closed and shut down. The element can be
            // loaded again afterwards because HandleLoaded creates a new handler.
            LogInfo("Clean up.");

            RemoveRenderingHook();
            // Detached here and not re-attached by HandleLoaded.
            d3dImage.IsFrontBufferAvailableChanged -= frontBufferAvailableChangedEventHandler;

            if (this.adapterTimer != null)
            {
                // A new delegate over the same method and target compares equal, so this removes
                // the handler added in the constructor.
                this.adapterTimer.Tick -= new EventHandler(AdapterTimerUpdate);
                this.adapterTimer.Stop();
            }

            // Release any video resources
            if (Interlocked.Exchange(ref presentSurfacePtr, new IntPtr(0)) != IntPtr.Zero)
            {
                // Only the WPF-rendering path stores presentSurfacePtr. When a pointer was stored,
                // the D3DImage's back buffer is set to zero so it no longer refers to the native
                // surface.
                bool hasLock = false;
                try
                {
                    hasLock = d3dImage.TryLock(lockTimeout);
                    if (hasLock)
                    {
                        d3dImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero);
                    }
                }
                catch (Exception e)
                {
                    LogWarning("SetBackBuffer: {0}", e);
                }
                finally
                {
                    if (hasLock)
                    {
                        d3dImage.Unlock();
                    }
                }
            }

            LogInfo("Unloading - Closing current video, if any.");
            // Close runs before Shutdown, so the handler receives a close request before it is
            // shut down.
            Close();

            DirectShowThread d = directShowHandler;
			if (d != null)
			{
				// The field is cleared after Shutdown, so properties report defaults and playback
				// commands do nothing until a new handler exists.
				d.Shutdown();
                directShowHandler = null;
			}
		}

        /// <summary>
        /// Reports pixel size from whichever source is active. It is 0 before any frame in software
        /// mode and until a surface is set in hardware mode.
        /// </summary>
        public int NaturalWidth
        {
            get
            {
                if(base.Source == d3dImage)
                {
                    return d3dImage.PixelWidth;
                }

                WriteableBitmap image = softwareFrameBuffer;
                if(image != null)
                {
                    // Width is in device-independent units, which equal pixels because the bitmap
                    // was created at 96 dpi.
                    return (int)image.Width;
                }

                return 0;
            }
        }
        public int NaturalHeight
        {
            get
            {
                if (base.Source == d3dImage)
                {
                    return d3dImage.PixelHeight;
                }

                WriteableBitmap image = softwareFrameBuffer;
                if (image != null)
                {
                    return (int)image.Height;
                }

                return 0;
            }
        }


        /// <summary>
        /// Tells if it has a video stream
        /// </summary>
        public bool HasVideo
        {
            get
            {
                // Reports only whether a handler currently exists.
                return directShowHandler != null ? true : false;
            }
        }

        /// <summary>
		/// Tells if it has an audio stream
		/// </summary>
		public bool HasAudio
		{
			get
			{
				DirectShowThread d = directShowHandler;
				return d != null ? d.HasAudio : false;
			}
		}

        #region Source
        /// <summary>
        /// Hides Image.Source so callers do not replace the video surface. The hiding applies only
        /// through this type; code holding the element as an Image still reaches the base property,
        /// which this class uses internally.
        /// </summary>
        public new ImageSource Source
        {
            get
            {
                throw new InvalidOperationException("The source property should not be used, use ConnectedSource instead.");
            }
            set
            {
                throw new InvalidOperationException("The source property should not be used, use ConnectedSource instead.");
            }
        }

        public string ConnectedSource
        {
            get
            {
                DirectShowThread d = directShowHandler;
                // The handler's connected source, or null when there is no handler.
                return d != null ? d.ConnectedSource : null;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets whether we should use TELVONEX decoders when they are available. Otherwise the system decoders will be used when possible.
        /// </summary>
		public bool UseTelvonexDecoders
		{
			get
			{
				return useTelvonexDecoders; 
			}
			set
			{
				// Cached so that CreateDirectShowHandler can apply it to a handler created later.
				useTelvonexDecoders = value;
				DirectShowThread d = directShowHandler;
				if (d != null)
				{
					d.UseTelvonexDecoders = value;
				}
			}
		}

        /// <summary>
        /// Gets or sets whether to render audio.
        /// </summary>
        public bool RenderAudio
        {
            get
            {
                return renderAudio;
            }
            set
            {
                // Read only when an open starts, so a change applies to the next open.
                renderAudio = value;
            }
        }

        public bool ForceSoftwareRendering
        {
            get
            {
                return forceSoftwareRendering;
            }
            set
            {
                // In this class it is read only when an open starts, and only as part of the
                // poster-frame-pause decision.
                this.forceSoftwareRendering = value;
            }
        }

        public bool UseHardwareDecoding
        {
            get
            {
                return this.useHardwareDecoding;
            }
            set
            {
                // Forwarded with each open, so a change applies to the next open.
                this.useHardwareDecoding = value;
            }            
        }

        public uint AdapterId
        {
            get
            {
                return this.adapterId;
            }
            set
            {
                // Forwarded with each open, so a change applies to the next open.
                this.adapterId = value;
            }
        }

        public bool IsUsingSoftwareRendering
        {
            get
            {
                DirectShowThread d = directShowHandler;
                // False when there is no handler.
                return (d != null) ? d.IsUsingSoftwareRendering : false;
            }
        }

        public bool TelvonexMpeg4Deblocking
        {
            get
            {
                return mpeg4Deblocking;
            }

            set
            {
                // Forwarded with each open.
                mpeg4Deblocking = value;
            }
        }

        public H264QualityMode TelvonexH264QualityMode
        {
            get
            {
                return h264QualityMode;
            }

            set
            {
                // Forwarded with each open.
                h264QualityMode = value;
            }
        }

        /// <summary>
        /// Enables the consumer to turn on/off the dewarping transform as well as set it's output height when it's enabled.
        /// </summary>
        public bool UseDewarpingTransform
        {
            get
            {
                return useDewarpingTransform;
            }
            set
            {
                // Forwarded with each open, together with DewarpOutputHeight.
                this.useDewarpingTransform = value;
            }
        }

        public int DewarpOutputHeight
        {
            get
            {
                return dewarpOutputHeight;
            }
            set
            {
                this.dewarpOutputHeight = value;
            }
        }

        /// <summary>
        /// Gets the current state of the player.
        /// </summary>
        public VideoPlayerState State
        {
            get
            {
                DirectShowThread d = directShowHandler;
                // Without a handler the state reads as Intermediate.
                return d != null ? d.State : VideoPlayerState.Intermediate;
            }
        }

        /// <summary>
        /// Gets the duration of current playing video.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                DirectShowThread d = directShowHandler;
                return d != null ? d.Duration : TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Gets/sets the current time position of the video
        /// </summary>
        public TimeSpan Position
        {
            get
            {
                DirectShowThread d = directShowHandler;
                // The getter returns zero without a handler, and the setter is ignored without
                // one.
                return d != null ? d.Position : TimeSpan.Zero;
            }
            set
            {
                DirectShowThread d = directShowHandler;
                if (d != null)
                {
                    d.Position = value;
                }
            }
        }

        /// <summary>
        /// Gets/sets the speed ratio of the video, where presentational time = stream time / speed_ratio 
        /// </summary>
        public double SpeedRatio
        {
            get
            {
                DirectShowThread d = directShowHandler;
                // The getter returns 1.0 (normal speed) without a handler, and the setter is
                // ignored without one.
                return d != null ? d.SpeedRatio : 1.0;
            }
            set
            {
                DirectShowThread d = directShowHandler;
                if (d != null)
                {
                    d.SpeedRatio = value;
                }
            }
        }

		/// <summary>
		/// Gets/sets current mute state
		/// </summary>
		public bool IsMuted
		{
			get
			{
				DirectShowThread d = directShowHandler;
				// Reads from the handler when one exists, otherwise from the cached value. The
				// setter updates both, so the value survives a handler being re-created.
				return d != null ? d.IsMuted : this.isMuted;
			}
			set
			{
				this.isMuted = value;
				DirectShowThread d = directShowHandler;
				if (d != null)
				{
					d.IsMuted = value;
				}
			}
		}
	
		/// <summary>
		/// Gets/Sets current volume
		/// </summary>
		public int Volume
		{
			get
			{
				// Same pattern as IsMuted. The cached value is pushed into any handler created
				// later.
				return (this.directShowHandler != null) ? this.directShowHandler.Volume : this.currentVolume; 
			}
			set
			{
				this.currentVolume = value;
				
				DirectShowThread d = this.directShowHandler;
				if(d != null)
				{
					d.Volume = value;
				}					
			}
		}

		public void Play()
		{
			// Playback commands take isClosingLock so that a concurrent Close cannot start between
			// the check and the call. While closing or without a handler, the command is silently
			// ignored.
			Monitor.Enter(isClosingLock);
			try
			{
				DirectShowThread d = directShowHandler;
				if (d != null && !isClosing)
				{
					d.Play();
				}
			}
			finally
			{
				Monitor.Exit(isClosingLock);
			}
		}

		public void Pause()
		{
			Monitor.Enter(isClosingLock);
			try
			{
				DirectShowThread d = directShowHandler;
				if (d != null && !isClosing)
				{
					d.Pause();
				}
			}
			finally
			{
				Monitor.Exit(isClosingLock);
			}
		}

		public void PosterFramePause()
		{
			// Same guard as Play, and forwards to the handler's PosterFramePause.
			Monitor.Enter(isClosingLock);
			try
			{
				DirectShowThread d = directShowHandler;
				if (d != null && !isClosing)
				{
					d.PosterFramePause();
				}
			}
			finally
			{
				Monitor.Exit(isClosingLock);
			}
		}

		public void Stop()
		{
			// Same guard as Play.
			Monitor.Enter(isClosingLock);
			try
			{
				DirectShowThread d = directShowHandler;
				if (d != null && !isClosing)
				{
					d.Stop();
				}
			}
			finally
			{
				Monitor.Exit(isClosingLock);
			}
		}

		public void Step(uint frames)
		{
			// Same guard as Play. When the step finishes, the handler reports it as
			// AVE_STEP_COMPLETE, which GraphEvent raises as StepCompleted.
			Monitor.Enter(isClosingLock);
			try
			{
				DirectShowThread d = directShowHandler;
				if (d != null && !isClosing)
				{
					d.Step(frames);
				}
			}
			finally
			{
				Monitor.Exit(isClosingLock);
			}
		}
    }
}
