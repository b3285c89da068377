/*
 * Wraps a native DirectShow connector, held as a raw pointer, and sends playback commands through
 * an AsyncDispatcher worker. Setters and commands such as Play, Position, Volume and Close wrap a
 * private DirectShow* method in a work item, so the connector is driven from the dispatcher.
 * Statistics getters, ForcePause, RepaintVideo, Zoom and GetCurrentImage call the connector
 * directly on the caller's thread. Shadow fields let callers read state without a round trip: the
 * dispatcher refreshes videoPosition, seek completion commits pendingPosition, and graph event
 * code 50 refreshes videoState. Cleanup tears the connector down under syncConnector, and Dispose
 * shuts the dispatcher down, after which dispatcher-based commands are skipped and BeginOpen
 * throws.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Interop;
using System.Windows;

namespace LantaRia
{
    using log4net;
    using log4net.Core;
    using log4net.Util;
    using System.Diagnostics;
    using System.Diagnostics.Eventing;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO.Compression;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Security.Authentication;
    using System.Security.Permissions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;

    internal unsafe partial class DirectShowThread : IDisposable
    {
        /// <summary>
        /// Callback shapes the owner supplies: graph events with a code and two parameters, open
        /// success with the video size and software-rendering flag (returning an Exception), and
        /// close notification.
        /// </summary>
        public delegate void GraphEventDelegate(int evCode, int param1, int param2);
        public delegate Exception OpenSucceededDelegate(int width, int height, bool isUsingSoftware);
        public delegate void OnClosedDelegate();

        /// <summary>
        /// Typed signatures matching the private DirectShow* methods, so each can be wrapped as a
        /// dispatcher work item along with its argument list.
        /// </summary>
        private delegate void DirectShowCloseDelegate(AsyncDispatcher dispatcher);
        private delegate TimeSpan DirectShowGetPositionDelegate();
        private delegate double DirectShowGetRateDelegate();
        private delegate void DirectShowOpenDelegate(AsyncDispatcher dispatcher, StreamSetupParameters @params);
        private delegate void DirectShowSetPositionDelegate(TimeSpan position);
        private delegate void DirectShowSetRateDelegate(double rate);
        private delegate void DirectShowSetVolumeDelegate(int volume);
        private delegate void DirectShowStepDelegate(uint frames);

        private static readonly ILog log = LogManager.GetLogger(typeof(DirectShowThread));
        /// <summary>
        /// Shared by all instances and changed only through Interlocked.Increment, so each instance
        /// gets a distinct log id even when instances are created on several threads.
        /// </summary>
        private static int instanceCount = 0;

        /// <summary>
        /// Frees the GDI bitmap handles that GetCurrentImage creates.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// AddLoggingEvent appends this to every message once it is non-empty; it starts empty, so
        /// no suffix is added by default.
        /// </summary>
        private string cameraName = "";

        private string instanceLogId;
        /// <summary>
        /// Owner's callback; GraphEvent forwards every event to it after logging.
        /// </summary>
        private GraphEventDelegate graphEventCallback;
        /// <summary>
        /// Delegate bound to GraphEvent, which logs the event, refreshes videoState for code 50 and
        /// then forwards to graphEventCallback.
        /// </summary>
        private GraphEventDelegate internalGraphEventCallback;
        private OpenSucceededDelegate openSucceededCallback;
        private OnClosedDelegate onClosedCallback;
        private string currentSource;
        private int currentVolume;
        private AsyncDispatcher dshowDispatcher;
        private bool hasAudio;
        private bool isMuted;
        private bool isUsingSoftwareRendering;
        private bool useTelvonexDecoders;
        /// <summary>
        /// Native connector; every direct call checks it for null first, and Cleanup closes and
        /// deletes it and then sets it back to null while holding syncConnector.
        /// </summary>
        private DShowConnector* pConnector;
        /// <summary>
        /// Holds a requested seek target between the Position setter and PositionChangedCallback,
        /// so that reads return the target instead of the older shadow position.
        /// </summary>
        private TimeSpan? pendingPosition;
        private IntPtr renderWindow;
        /// <summary>
        /// Lock object taken by Cleanup, DirectShowPlay and DirectShowStop, so that play and stop
        /// cannot run on the connector while teardown is in progress.
        /// </summary>
        private object syncConnector;
        /// <summary>
        /// Cache for the codec name; filled on the first VideoCodecName read that finds a
        /// connector.
        /// </summary>
        private string videoCodecName;
        private TimeSpan videoDuration;
        private TimeSpan videoPosition;
        /// <summary>
        /// Volatile because Cleanup and GraphEvent write it while State may be read from other
        /// threads.
        /// </summary>
        private volatile VideoPlayerState videoState;
        /// <summary>
        /// Keeps the exact delegate subscribed to the dispatcher so OnDispatchWorkerEnded can
        /// unsubscribe it.
        /// </summary>
        private EventHandler dispatchWorkerEndedHandler;

        public event EventHandler DispatchWorkerEnded;

        /// <summary>
        /// Sets defaults (volume 50, state Closed, zero duration) and then creates the dispatcher,
        /// handing it DirectShowUpdateShadowPosition and subscribing OnDispatchWorkerEnded through
        /// a stored delegate.
        /// </summary>
        public DirectShowThread(GraphEventDelegate graphEventCallback, OpenSucceededDelegate openSucceededCallback, OnClosedDelegate onClosedCallback)
        {
            // The counter is shared, so the first instance gets "1", the next "2", and so on; the
            // id goes into the objectId property of every log event.
            this.instanceLogId = $"{Interlocked.Increment(ref instanceCount)}";
            AddLoggingEvent(Level.Info, string.Format("DirectShowThread created"));
            this.internalGraphEventCallback = new GraphEventDelegate(GraphEvent);
            this.graphEventCallback = graphEventCallback;
            this.openSucceededCallback = openSucceededCallback;
            this.onClosedCallback = onClosedCallback;
            currentVolume = 50;
            useTelvonexDecoders = false;
            videoState = VideoPlayerState.Closed;
            videoDuration = TimeSpan.Zero;
            videoCodecName = null;
            syncConnector = new object();
            dshowDispatcher = new AsyncDispatcher(DirectShowUpdateShadowPosition);
            EventHandler eventHandler = OnDispatchWorkerEnded;
            dispatchWorkerEndedHandler = eventHandler;
            dshowDispatcher.DispatchWorkerEnded += eventHandler;
        }

        /// <summary>
        /// Like the other statistics getters below, this reads straight from the connector on the
        /// caller's thread and falls back to a neutral value (0 here, 1.0 for ZoomLevel) when no
        /// connector exists.
        /// </summary>
        public double CaptureJitter
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetCaptureJitter();
                }
                return 0.0;
            }
        }

        public double CaptureJitterPeak
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetCaptureJitterPeak();
                }
                return 0.0;
            }
        }

        public string ConnectedSource
        {
            get
            {
                return currentSource;
            }
        }

        public int DroppedFrames
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetDroppedFrames();
                }
                return 0;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return videoDuration;
            }
        }

        /// <summary>
        /// Without a connector the getter returns the enum's default value and the setter discards
        /// the value.
        /// </summary>
        public VideoFillMode FillModeProp
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetFillMode();
                }
                return default(VideoFillMode);
            }
            set
            {
                if (pConnector != null)
                {
                    pConnector->SetFillMode(value);
                }
            }
        }

        public bool IsHWDecodingActive
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetHWDecodingStatus();
                }
                return false;
            }
        }

        public bool HasAudio
        {
            get
            {
                return hasAudio;
            }
        }

        public bool IsMuted
        {
            get
            {
                return isMuted;
            }
            // The flag is stored even without a connector, so a later Volume set sends nothing
            // while muted.
            set
            {
                isMuted = value;
                if (pConnector != null)
                {
                    // Muting queues -10000, which is below the -5000 that Volume 0 produces;
                    // unmuting replays currentVolume through the Volume setter, which sends the
                    // formula value again.
                    if (value)
                    {
                        if (dshowDispatcher != null)
                        {
                            dshowDispatcher.BeginWorkItem(new DirectShowSetVolumeDelegate(DirectShowSetVolume), null, null, -10000);
                        }
                    }
                    else
                    {
                        Volume = currentVolume;
                    }
                }
            }
        }

        public bool IsUsingSoftwareRendering
        {
            get
            {
                return isUsingSoftwareRendering;
            }
        }

        public int MissingFrames
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetMissingFrames();
                }
                return 0;
            }
        }

        /// <summary>
        /// While a seek is queued, reads return its target; otherwise they return the shadow
        /// position that DirectShowUpdateShadowPosition refreshes.
        /// </summary>
        public TimeSpan Position
        {
            get
            {
                if (pendingPosition.HasValue)
                {
                    return pendingPosition.Value;
                }
                return videoPosition;
            }
            set
            {
                if (dshowDispatcher != null)
                {
                    // The target is set before queuing, so a read made before the work item runs
                    // already sees it; PositionChangedCallback commits it to videoPosition and
                    // clears it.
                    pendingPosition = value;
                    dshowDispatcher.BeginWorkItem(new DirectShowSetPositionDelegate(DirectShowSetPosition), PositionChangedCallback, WorkItemGroup.Position | WorkItemGroup.Exclusive, null, value);
                }
            }
        }

        public double ReceivedFrameRate
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetReceivedFrameRate();
                }
                return 0.0;
            }
        }

        public double RenderFrameRate
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetRenderFrameRate();
                }
                return 0.0;
            }
        }

        public int RenderMargin
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetRenderMargin();
                }
                return 0;
            }
        }

        public int RenderMarginMin
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetRenderMarginMin();
                }
                return 0;
            }
        }

        public string VideoCodecName
        {
            get
            {
                if (videoCodecName != null)
                {
                    return videoCodecName;
                }
                if (pConnector != null)
                {
                    // The connector returns a BSTR. It is copied into a managed string, freed, and
                    // cached, so later reads, including reads after Cleanup, return the cached
                    // name without calling the connector.
                    char* videoCodecNameBSTR = pConnector->GetVideoCodecName();
                    videoCodecName = new string(videoCodecNameBSTR);
                    Marshal.FreeBSTR(new IntPtr(videoCodecNameBSTR));
                    return videoCodecName;
                }
                // Returned only when nothing is cached and no connector exists; this string is
                // never cached.
                return "undefined";
            }
        }

        /// <summary>
        /// Reading runs DirectShowGetRate through DoWorkItem and unboxes the result. It therefore
        /// yields 0.0 when there is no connector, but 1.0 when the dispatcher is gone. Setting only
        /// queues the rate change.
        /// </summary>
        public double SpeedRatio
        {
            get
            {
                if (dshowDispatcher != null)
                {
                    return (double)dshowDispatcher.DoWorkItem(new DirectShowGetRateDelegate(DirectShowGetRate), new object[0]);
                }
                return 1.0;
            }
            set
            {
                if (dshowDispatcher != null)
                {
                    dshowDispatcher.BeginWorkItem(new DirectShowSetRateDelegate(DirectShowSetRate), null, null, value);
                }
            }
        }

        public VideoPlayerState State
        {
            get
            {
                return videoState;
            }
        }

        public double TargetFrameRate
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetTargetFrameRate();
                }
                return 0.0;
            }
        }

        public double TimestampAdjustment
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetTimestampAdjustment();
                }
                return 0.0;
            }
        }

        public double TimestampAdjustmentSpan
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetTimestampAdjustmentSpan();
                }
                return 0.0;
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

        public double VideoBitrate
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetVideoBitrate();
                }
                return 0.0;
            }
        }

        public int Volume
        {
            get
            {
                return currentVolume;
            }
            // Stores the value even while muted, so unmuting applies the latest setting.
            set
            {
                currentVolume = value;
                if (!isMuted && dshowDispatcher != null)
                {
                    // Maps the value linearly to (v - 100) * 50 using integer arithmetic and no
                    // range check: 100 gives 0, 50 gives -2500, 0 gives -5000 and 120 gives 1000.
                    dshowDispatcher.BeginWorkItem(new DirectShowSetVolumeDelegate(DirectShowSetVolume), null, null, (currentVolume - 100) * 5000 / 100);
                }
            }
        }

        public double ZoomLevel
        {
            get
            {
                if (pConnector != null)
                {
                    return pConnector->GetZoomLevel();
                }
                return 1.0;
            }
        }

        /// <summary>
        /// Queues DirectShowOpen with the dispatcher itself and the setup parameters as arguments;
        /// the caller's callback and userState are attached to the returned IAsyncResult.
        /// </summary>
        public IAsyncResult BeginOpen(StreamSetupParameters @params, AsyncCallback callback, object userState)
        {
            if (dshowDispatcher != null)
            {
                return dshowDispatcher.BeginWorkItem(new DirectShowOpenDelegate(DirectShowOpen), callback, userState, dshowDispatcher, @params);
            }
            throw new InvalidOperationException("BeginOpen failed: AsyncDispatcher not instantiated");
        }

        /// <summary>
        /// Queues a work item prepared by CreateWorkItem. The field is read once into a local, so
        /// ShutdownDispatcher clearing it between the check and the call cannot cause a null
        /// dereference.
        /// </summary>
        public IAsyncResult BeginOpen(WorkItem workItem)
        {
            AsyncDispatcher asyncDispatcher = dshowDispatcher;
            if (asyncDispatcher != null)
            {
                return asyncDispatcher.BeginWorkItem(workItem);
            }
            throw new InvalidOperationException("BeginOpen failed: AsyncDispatcher not instantiated");
        }

        /// <summary>
        /// Passes the captured dispatcher as the argument so Cleanup can pass 0 to its
        /// SetDShowConnector. DirectShowClose calls onClosedCallback after Cleanup whether or not a
        /// connector existed, because Cleanup logs its own exceptions instead of rethrowing them.
        /// </summary>
        public void Close()
        {
            AsyncDispatcher asyncDispatcher = dshowDispatcher;
            if (asyncDispatcher != null)
            {
                dshowDispatcher.BeginWorkItemWithClear(new DirectShowCloseDelegate(DirectShowClose), null, null, asyncDispatcher);
            }
        }

        /// <summary>
        /// Builds an open item with WorkItemGroup.Undefined without queuing it, for use with
        /// BeginOpen(WorkItem); returns null once the dispatcher is gone.
        /// </summary>
        public WorkItem CreateWorkItem(string source, AsyncCallback callback, object userState, StreamSetupParameters @params)
        {
            if (dshowDispatcher != null)
            {
                return dshowDispatcher.CreateWorkItem(new DirectShowOpenDelegate(DirectShowOpen), callback, WorkItemGroup.Undefined, userState, dshowDispatcher, @params);
            }
            return null;
        }

        /// <summary>
        /// Pauses at once on the caller's thread, unlike Pause, which waits its turn in the
        /// dispatcher queue.
        /// </summary>
        public void ForcePause()
        {
            if (pConnector != null)
            {
                pConnector->Pause();
            }
        }

        public BitmapSource GetCurrentImage(bool fromDecoder)
        {
            if (pConnector == null)
            {
                return null;
            }
            // fromDecoder selects the decoder's bitmap instead of the connector's current image; a
            // zero handle yields null.
            IntPtr pBitmap = fromDecoder ? pConnector->GetDecodedBitmap() : pConnector->GetCurrentImage();
            if (pBitmap != IntPtr.Zero)
            {
                // Copies the native handle through a GDI+ Image into a second HBITMAP, builds the
                // WPF BitmapSource from that copy, and then deletes both handles.
                IntPtr hBitmap = System.Drawing.Image.FromHbitmap(pBitmap).GetHbitmap();
                BitmapSource result = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                DeleteObject(pBitmap);
                DeleteObject(hBitmap);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Play, Pause, PosterFramePause, Step and Stop only queue work and return immediately;
        /// after Dispose they do nothing.
        /// </summary>
        public void Pause()
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.BeginWorkItem(new ThreadStart(DirectShowPause), null, null, new object[0]);
            }
        }

        public void Play()
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.BeginWorkItem(new ThreadStart(DirectShowPlay), null, null, new object[0]);
            }
        }

        public void PosterFramePause()
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.BeginWorkItem(new ThreadStart(DirectShowPosterFramePause), null, null, new object[0]);
            }
        }

        public void RepaintVideo()
        {
            if (pConnector != null)
            {
                pConnector->Repaint();
            }
        }

        /// <summary>
        /// Only records the handle; this method does not touch the connector.
        /// </summary>
        public void SetRenderWindow(IntPtr hwnd)
        {
            renderWindow = hwnd;
        }

        public void Step(uint frames)
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.BeginWorkItem(new DirectShowStepDelegate(DirectShowStep), null, null, frames);
            }
        }

        public void Stop()
        {
            if (dshowDispatcher != null)
            {
                dshowDispatcher.BeginWorkItem(new ThreadStart(DirectShowStop), null, null, new object[0]);
            }
        }

        public void Zoom(int x, int y, double level)
        {
            if (pConnector != null)
            {
                pConnector->Zoom(x, y, level);
            }
        }

        /// <summary>
        /// These helpers pass the message through string.Format, so literal braces in a message
        /// must be doubled or the call throws FormatException.
        /// </summary>
        private void LogDebug(string message, params object[] args)
        {
            AddLoggingEvent(Level.Debug, string.Format(message, args));
        }

        private void LogInfo(string message, params object[] args)
        {
            AddLoggingEvent(Level.Info, string.Format(message, args));
        }

        private void LogWarning(string message, params object[] args)
        {
            AddLoggingEvent(Level.Warn, string.Format(message, args));
        }

        private void LogError(string message, params object[] args)
        {
            AddLoggingEvent(Level.Error, string.Format(message, args));
        }

        /// <summary>
        /// Builds the log4net event directly instead of using the ILog helpers, so it can attach
        /// the per-instance properties below.
        /// </summary>
        private void AddLoggingEvent(Level logLevel, string message)
        {
            if (cameraName != string.Empty)
            {
                message += $" | Camera name: {cameraName}";
            }
            // The property values are fixed except objectId, which holds the per-instance id.
            PropertiesDictionary propertiesDictionary = new PropertiesDictionary();
            propertiesDictionary["contextStack"] = "";
            propertiesDictionary["file"] = "DirectShowThread.cpp";
            propertiesDictionary["line"] = "";
            propertiesDictionary["method"] = "";
            propertiesDictionary["objectId"] = instanceLogId;
            propertiesDictionary["category"] = "";
            log.Logger.Log(new LoggingEvent(new LoggingEventData 
            {
                TimeStamp = DateTime.Now,
                Properties = propertiesDictionary,
                Level = logLevel,
                LoggerName = log.Logger.Name,
                Message = message
            }));
        }

        /// <summary>
        /// Resets the connector and the shadow state. The null check runs before the lock is taken,
        /// and when there is no connector the method only logs.
        /// </summary>
        private void Cleanup(AsyncDispatcher dispatcher)
        {
            AddLoggingEvent(Level.Info, string.Format("DirectShowThread - Cleanup start"));
            if (pConnector != null)
            {
                Monitor.Enter(syncConnector);
                try
                {
                    // Set first, so readers of State see Closed while teardown is still running.
                    videoState = VideoPlayerState.Closed;
                    if (dispatcher != null)
                    {
                        // Passes 0 to the dispatcher before the connector is closed and deleted.
                        dispatcher.SetDShowConnector(0L);
                    }
                    pConnector->Close();
                    DShowConnector* connector = pConnector;
                    if (connector != null)
                    {
                        connector->Delete();
                    }
                    pConnector = null;
                    currentSource = null;
                    videoDuration = TimeSpan.Zero;
                    videoPosition = TimeSpan.Zero;
                    hasAudio = false;
                }
                catch (Exception ex)
                {
                    LogWarning("DirectShowThread Cleanup threw an exception: {0}", ex);
                }
                finally
                {
                    Monitor.Exit(syncConnector);
                    AddLoggingEvent(Level.Info, string.Format("DirectShowThread - Cleanup completed"));
                }
            }
            else
            {
                AddLoggingEvent(Level.Info, string.Format("DirectShowThread - DShowConnector not instantiated. No Cleanup performed."));
            }
        }

        /// <summary>
        /// Runs on the dispatcher; the owner is notified only after teardown has finished.
        /// </summary>
        private void DirectShowClose(AsyncDispatcher dispatcher)
        {
            Cleanup(dispatcher);
            onClosedCallback();
        }

        private TimeSpan DirectShowGetPosition()
        {
            if (pConnector != null)
            {
                // The connector reports its position in ticks, converted here into a TimeSpan.
                return TimeSpan.FromTicks(pConnector->GetPosition());
            }
            return TimeSpan.Zero;
        }

        private double DirectShowGetRate()
        {
            if (pConnector != null)
            {
                return pConnector->GetRate();
            }
            return 0.0;
        }

        private void DirectShowPause()
        {
            if (pConnector != null)
            {
                pConnector->Pause();
            }
        }

        private void DirectShowPlay()
        {
            // Holds the lock so Play cannot run on a connector that Cleanup is deleting; if
            // Cleanup ran first, pConnector is null and nothing happens.
            Monitor.Enter(syncConnector);
            try
            {
                if (pConnector != null)
                {
                    pConnector->Play();
                }
            }
            finally
            {
                Monitor.Exit(syncConnector);
            }
        }

        private void DirectShowPosterFramePause()
        {
            if (pConnector != null)
            {
                pConnector->PosterFramePause();
            }
        }

        private void DirectShowSetPosition(TimeSpan position)
        {
            if (pConnector != null)
            {
                pConnector->SetPosition(position.Ticks);
            }
        }

        private void DirectShowSetRate(double rate)
        {
            if (pConnector != null)
            {
                pConnector->SetRate(rate);
            }
        }

        private void DirectShowSetVolume(int volume)
        {
            if (pConnector != null)
            {
                pConnector->SetVolume(volume);
            }
        }

        private void DirectShowStep(uint frames)
        {
            if (pConnector != null)
            {
                // Software rendering uses a separate step call on the connector.
                if (isUsingSoftwareRendering)
                {
                    pConnector->StepSoftwareRendered(frames);
                }
                else
                {
                    pConnector->Step(frames);
                }
            }
        }

        private void DirectShowStop()
        {
            Monitor.Enter(syncConnector);
            try
            {
                if (pConnector != null)
                {
                    pConnector->Stop();
                }
            }
            finally
            {
                Monitor.Exit(syncConnector);
            }
        }

        /// <summary>
        /// Handed to the dispatcher in the constructor; each call copies the connector position
        /// into videoPosition, which Position returns when no seek is pending.
        /// </summary>
        private void DirectShowUpdateShadowPosition()
        {
            if (pConnector != null)
            {
                videoPosition = TimeSpan.FromTicks(pConnector->GetPosition());
            }
        }

        private void GraphEvent(int evCode, int param1, int param2)
        {
            // The code is logged by its GraphEventCode name, and param1 is logged in hex; for
            // example, 255 is logged as 0xFF.
            AddLoggingEvent(Level.Info, string.Format("GraphEvent - evCode={0}, param1=0x{1}", ((GraphEventCode)evCode).ToString(), param1.ToString("X")));
            // For code 50, param1 is replaced with the connector's current player state, which
            // also becomes videoState, so the owner receives the refreshed state instead of the
            // raw parameter.
            if (evCode == 50)
            {
                param1 = pConnector->GetPlayerState();
                videoState = (VideoPlayerState)param1;
            }
            graphEventCallback(evCode, param1, param2);
        }

        /// <summary>
        /// Completion callback of the seek work item. It commits the target to the shadow position
        /// and clears it, so later reads fall back to videoPosition.
        /// </summary>
        private void PositionChangedCallback(IAsyncResult ar)
        {
            if (pendingPosition.HasValue)
            {
                videoPosition = pendingPosition.Value;
            }
            pendingPosition = null;
        }

        /// <summary>
        /// Raises DispatchWorkerEnded, then removes the subscription the constructor made on the
        /// sending dispatcher and drops the stored handler, so a later call with that sender does
        /// not unsubscribe it again.
        /// </summary>
        private void OnDispatchWorkerEnded(object sender, EventArgs e)
        {
            EventArgs eventArgs = EventArgs.Empty;
            if (DispatchWorkerEnded != null)
            {
                DispatchWorkerEnded(this, eventArgs);
            }
            AsyncDispatcher asyncDispatcher = sender as AsyncDispatcher;
            if (asyncDispatcher != null)
            {
                asyncDispatcher.DispatchWorkerEnded -= dispatchWorkerEndedHandler;
                dispatchWorkerEndedHandler = null;
            }
        }

        /// <summary>
        /// Only the disposing path does work: it shuts down the dispatcher. Cleanup is not called
        /// here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ShutdownDispatcher();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Can be called more than once: after the first call the field is null, so later calls
        /// only log.
        /// </summary>
        private void ShutdownDispatcher()
        {
            this.LogInfo("DirectShowThread was destroyed", new object[0]);
            AsyncDispatcher asyncDispatcher = dshowDispatcher;
            if (asyncDispatcher != null)
            {
                asyncDispatcher.Shutdown();
                dshowDispatcher = null;
            }
        }

    }
}
