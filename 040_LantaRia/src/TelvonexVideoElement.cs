/*
 * Wraps a DirectShowThread worker in a WPF element: public properties and commands forward to that
 * worker when one exists and otherwise fall back to cached fields or neutral defaults. Opening is
 * asynchronous through BeginOpen and EndOpen. Close sets isClosing until OnClosed clears it, and
 * an open requested in that window is parked in workItemInQueue and started from OnClosed. Graph
 * notifications arriving from other threads are re-posted to the element's Dispatcher and there
 * raised as typed .NET events. The closing flag and the queued work item are read and written
 * under isClosingLock, and log lines are built as log4net events tagged with this instance's id.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TelvonexDXAdapterInfoLib;
using log4net.Core;
using log4net.Util;

namespace LantaRia
{
	/// <summary>
	/// Each instance holds at most one DirectShowThread at a time, created by
	/// CreateDirectShowHandler and released by CleanUp; settings stored here are applied either
	/// when that worker is created or when a stream is opened.
	/// </summary>
	public class TelvonexVideoElement : FrameworkElement, IDisposable
	{
		public delegate void BufferingChangedHandler(object sender, BufferingChangedEventArgs e);

		public delegate void GraphErrorHandler(object sender, GraphErrorArgs e);

		public delegate void GraphStateChangedHandler(object sender, GraphStateChangedEventArgs e);

		public delegate void GraphStepCompletedHandler(object sender, GraphStepCompletedEventArgs e);

		private static global::log4net.ILog log;

		private static int logId;

		/// <summary>
		/// The three callbacks are handed to the DirectShowThread constructor;
		/// OnDispatchWorkerEnded sets all of them to null.
		/// </summary>
		private DirectShowThread.GraphEventDelegate graphEventCallback;

		private DirectShowThread.OpenSucceededDelegate openSucceededCallback;

		private DirectShowThread.OnClosedDelegate onClosedCallback;

		/// <summary>
		/// Null until CreateDirectShowHandler runs and again after CleanUp; most forwarding members
		/// check it and return a default such as 0, TimeSpan.Zero or null instead of throwing.
		/// </summary>
		private DirectShowThread directShowThread;

		private Size renderSurfaceSize;

		/// <summary>
		/// When non-null at worker creation this handle is passed to SetRenderWindow, and Show
		/// passes it to ShowWindow.
		/// </summary>
		private unsafe HWND__* renderWindowHandle;

		/// <summary>
		/// Guards isClosing and workItemInQueue so that Close, OnClosed and a new BeginOpen see one
		/// consistent closing state.
		/// </summary>
		private object isClosingLock;

		/// <summary>
		/// True from Close (when a worker exists) until OnClosed runs; while it is true, playback
		/// commands are skipped and opens are queued.
		/// </summary>
		private bool isClosing;

		/// <summary>
		/// Holds at most one pending open: a second BeginOpen during the same close replaces the
		/// first, and Close discards it.
		/// </summary>
		private WorkItem workItemInQueue;

		/// <summary>
		/// The stream settings from here down are only read when a StreamSetupParameters is built
		/// in BeginOpen or BeginOpenInternal, so changing them affects the next open, not the
		/// running stream.
		/// </summary>
		private bool mpeg4Deblocking;

		private H264QualityMode h264QualityMode;

		private HardwareDecodingMode hardwareDecodingMode;

		private DisplayAdapterInformation decodingAdapter;

		private string cameraName;

		private bool useTelvonexDecoders;

		/// <summary>
		/// Cached volume and mute state let the setters work before a worker exists;
		/// CreateDirectShowHandler copies them onto a new worker.
		/// </summary>
		private int currentVolume;

		private bool isMuted;

		private bool renderAudio;

		private bool openSucceeded;

		private bool useDewarpingTransform;

		private int dewarpOutputHeight;

		private SolidColorBrush borderColor;

		/// <summary>
		/// Written into the objectId property of every log event from this instance.
		/// </summary>
		private string instanceLogId;

		private static int instanceCount;

		private EventHandler dispatchWorkerEndedHandler;

		/// <summary>
		/// Synchronized makes the add and remove accessors lock on the instance, so subscriptions
		/// from different threads do not overwrite each other.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.Synchronized)]
		public event TelvonexVideoElement.BufferingChangedHandler BufferingChanged;

		[method: MethodImpl(MethodImplOptions.Synchronized)]
		public event TelvonexVideoElement.GraphErrorHandler GraphError;

		[method: MethodImpl(MethodImplOptions.Synchronized)]
		public event EventHandler MediaEnded;

		[method: MethodImpl(MethodImplOptions.Synchronized)]
		public event EventHandler QualityChanged;

		[method: MethodImpl(MethodImplOptions.Synchronized)]
		public event EventHandler SourceFilterReconnectionFailed;

		[method: MethodImpl(MethodImplOptions.Synchronized)]
		public event TelvonexVideoElement.GraphStateChangedHandler StateChanged;

		[method: MethodImpl(MethodImplOptions.Synchronized)]
		public event TelvonexVideoElement.GraphStepCompletedHandler StepCompleted;

		[method: MethodImpl(MethodImplOptions.Synchronized)]
		public event EventHandler StreamClosed;

		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		protected void raise_BufferingChanged(object sender, BufferingChangedEventArgs e)
		{
			// Copying the delegate into a local first means an unsubscribe on another thread
			// between the null check and the call cannot leave a null to invoke; every raise
			// method below follows the same pattern.
			TelvonexVideoElement.BufferingChangedHandler handler = this.BufferingChanged;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected void raise_GraphError(object sender, GraphErrorArgs e)
		{
			TelvonexVideoElement.GraphErrorHandler handler = this.GraphError;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected void raise_MediaEnded(object sender, EventArgs e)
		{
			EventHandler handler = this.MediaEnded;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected void raise_QualityChanged(object sender, EventArgs e)
		{
			EventHandler handler = this.QualityChanged;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected void raise_SourceFilterReconnectionFailed(object sender, EventArgs e)
		{
			EventHandler handler = this.SourceFilterReconnectionFailed;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected void raise_StateChanged(object sender, GraphStateChangedEventArgs e)
		{
			TelvonexVideoElement.GraphStateChangedHandler handler = this.StateChanged;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected void raise_StepCompleted(object sender, GraphStepCompletedEventArgs e)
		{
			TelvonexVideoElement.GraphStepCompletedHandler handler = this.StepCompleted;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		protected void raise_StreamClosed(object sender, EventArgs e)
		{
			EventHandler handler = this.StreamClosed;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		public H264QualityMode TelvonexH264QualityMode
		{
			get
			{
				return this.h264QualityMode;
			}
			set
			{
				this.h264QualityMode = value;
			}
		}

		public bool TelvonexMpeg4Deblocking
		{
			get
			{
				return this.mpeg4Deblocking;
			}
			set
			{
				this.mpeg4Deblocking = value;
			}
		}

		public string CameraName
		{
			get
			{
				return this.cameraName;
			}
			set
			{
				this.cameraName = value;
			}
		}

		/// <summary>
		/// Statistics like this one are read live from the worker and report 0 when there is no
		/// worker.
		/// </summary>
		public double CaptureJitter
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.CaptureJitter;
				}
				return 0.0;
			}
		}

		public double CaptureJitterPeak
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.CaptureJitterPeak;
				}
				return 0.0;
			}
		}

		public Point CenterPoint
		{
			set
			{
				if (this.directShowThread != null)
				{
					this.directShowThread.CenterPoint(value);
				}
			}
		}

		public string ConnectedSource
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.ConnectedSource;
				}
				return null;
			}
		}

		public DisplayAdapterInformation DecodingAdapter
		{
			get
			{
				return this.decodingAdapter;
			}
			set
			{
				this.decodingAdapter = value;
			}
		}

		public int DewarpOutputHeight
		{
			get
			{
				return this.dewarpOutputHeight;
			}
			set
			{
				this.dewarpOutputHeight = value;
			}
		}

		public int DroppedFrames
		{
			get
			{
				if (this.directShowThread == null)
				{
					return 0;
				}
				return this.directShowThread.DroppedFrames;
			}
		}

		public TimeSpan Duration
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.Duration;
				}
				return TimeSpan.Zero;
			}
		}

		public string Encoding
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.VideoCodecName;
				}
				return "undefined";
			}
		}

		/// <summary>
		/// FillMode and VideoFillMode are converted by plain casts, so both enums must keep
		/// matching underlying values; the setter does nothing without a worker.
		/// </summary>
		public FillMode FillModeProp
		{
			get
			{
				if (this.directShowThread != null)
				{
					return (FillMode)this.directShowThread.FillModeProp;
				}
				return FillMode.None;
			}
			set
			{
				if (this.directShowThread != null)
				{
					this.directShowThread.FillModeProp = (VideoFillMode)value;
				}
			}
		}

		public bool HasAudio
		{
			get
			{
				return this.directShowThread != null && this.directShowThread.HasAudio;
			}
		}

		/// <summary>
		/// Reports only whether a worker exists, not whether the opened stream actually carries
		/// video.
		/// </summary>
		public bool HasVideo
		{
			get
			{
				return this.directShowThread != null;
			}
		}

		public bool IsMuted
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.IsMuted;
				}
				// Without a worker the getter returns the value last set, which is also what
				// CreateDirectShowHandler will hand to a new worker.
				return this.isMuted;
			}
			set
			{
				this.isMuted = value;
				if (this.directShowThread != null)
				{
					this.directShowThread.IsMuted = value;
				}
			}
		}

		public bool IsUsingSoftwareRendering
		{
			get
			{
				return this.directShowThread != null && this.directShowThread.IsUsingSoftwareRendering;
			}
		}

		public bool IsHWDecodingActive
		{
			get
			{
				return this.directShowThread != null && this.directShowThread.IsHWDecodingActive;
			}
		}

		public TimeSpan Position
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.Position;
				}
				return TimeSpan.Zero;
			}
			set
			{
				if (this.directShowThread != null)
				{
					this.directShowThread.Position = value;
				}
			}
		}

		public double ReceivedFrameRate
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.ReceivedFrameRate;
				}
				return 0.0;
			}
		}

		public bool RenderAudio
		{
			get
			{
				return this.renderAudio;
			}
			set
			{
				this.renderAudio = value;
			}
		}

		public double RenderFrameRate
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.RenderFrameRate;
				}
				return 0.0;
			}
		}

		public Size RenderSurfaceSize
		{
			get
			{
				return this.renderSurfaceSize;
			}
		}

		/// <summary>
		/// Both accessors always throw; ConnectedSource is the read side for the current source.
		/// </summary>
		public ImageSource Source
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

		public double SpeedRatio
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.SpeedRatio;
				}
				return 1.0;
			}
			set
			{
				if (this.directShowThread != null)
				{
					this.directShowThread.SpeedRatio = value;
				}
			}
		}

		public VideoPlayerState State
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.State;
				}
				return VideoPlayerState.Intermediate;
			}
		}

		public double TargetFrameRate
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.TargetFrameRate;
				}
				return 0.0;
			}
		}

		/// <summary>
		/// The setter both pushes the value to a live worker and stores it for any worker created
		/// later.
		/// </summary>
		public bool UseTelvonexDecoders
		{
			get
			{
				return this.useTelvonexDecoders;
			}
			set
			{
				this.useTelvonexDecoders = value;
				if (this.directShowThread != null)
				{
					this.directShowThread.UseTelvonexDecoders = value;
				}
			}
		}

		public bool UseDewarpingTransform
		{
			get
			{
				return this.useDewarpingTransform;
			}
			set
			{
				this.useDewarpingTransform = value;
			}
		}

		public HardwareDecodingMode ActiveHardwareDecodingMode
		{
			get
			{
				return this.hardwareDecodingMode;
			}
			set
			{
				this.hardwareDecodingMode = value;
			}
		}

		public int Volume
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.Volume;
				}
				return this.currentVolume;
			}
			set
			{
				this.currentVolume = value;
				if (this.directShowThread != null)
				{
					this.directShowThread.Volume = value;
				}
			}
		}

		public int MissingFrames
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.MissingFrames;
				}
				return 0;
			}
		}

		public int RenderMargin
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.RenderMargin;
				}
				return 0;
			}
		}

		public int RenderMarginMin
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.RenderMarginMin;
				}
				return 0;
			}
		}

		public double VideoBitrate
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.VideoBitrate;
				}
				return 0.0;
			}
		}

		public double TimestampAdjustment
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.TimestampAdjustment;
				}
				return 0.0;
			}
		}

		public double TimestampAdjustmentSpan
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.TimestampAdjustmentSpan;
				}
				return 0.0;
			}
		}

		public double ZoomLevel
		{
			get
			{
				if (this.directShowThread != null)
				{
					return this.directShowThread.ZoomLevel;
				}
				return 1.0;
			}
		}

		/// <summary>
		/// Reads always return false and writes are discarded.
		/// </summary>
		public bool ForceSoftwareRendering
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Reached only from Dispose(true); it closes the stream and disposes the worker through
		/// CleanUp.
		/// </summary>
		private void DisposeEvents()
		{
			this.CleanUp();
		}

		/// <summary>
		/// If a close is still running, the request is wrapped in a WorkItem with the same
		/// StreamSetupParameters a direct open would use and parked for OnClosed; that WorkItem is
		/// returned as the IAsyncResult so the caller can still pass it to EndOpen. Otherwise the
		/// open goes to BeginOpenInternal while the lock is still held, so a concurrent Close
		/// cannot start between the check and the request.
		/// </summary>
		public IAsyncResult BeginOpen(string source, AsyncCallback callback, object userState)
		{
			lock (this.isClosingLock)
			{
				if (this.isClosing)
				{
					LogInfo("Closing in progress, creating new work item to queue.", new object[0]);
					// The border colour is packed with R in bits 0-7, G in 8-15 and B in 16-23;
					// for R=0x10, G=0x20, B=0x30 the value is 0x302010. decodingAdapter and
					// borderColor must be non-null at this point.
					WorkItem workItem = this.directShowThread.CreateWorkItem(source, callback, userState, new StreamSetupParameters(source, this.mpeg4Deblocking, this.h264QualityMode, false, this.renderAudio, this.hardwareDecodingMode, this.decodingAdapter.DeviceId, this.decodingAdapter.DeviceIndex, this.useDewarpingTransform, this.dewarpOutputHeight, this.borderColor.Color.R | (uint)(this.borderColor.Color.B << 16) | (uint)(this.borderColor.Color.G << 8), this.cameraName));
					this.workItemInQueue = workItem;
					return workItem;
				}
				return this.BeginOpenInternal(source, callback, userState);
			}
		}

		/// <summary>
		/// StreamClosed is raised before the lock and before any worker check, so listeners hear it
		/// even when nothing is open. The queued open is dropped, and isClosing is set only when a
		/// worker exists, because OnClosed is the only place that clears it again.
		/// </summary>
		public void Close()
		{
			this.raise_StreamClosed(this, EventArgs.Empty);
			lock (this.isClosingLock)
			{
				this.workItemInQueue = null;
				if (this.directShowThread != null)
				{
					this.isClosing = true;
					this.openSucceeded = false;
					this.directShowThread.Close();
				}
			}
		}

		/// <summary>
		/// Completes an open through AsyncDispatcher.EndWorkItem; a missing worker is only logged
		/// and does not stop that call.
		/// </summary>
		public void EndOpen(IAsyncResult ar)
		{
			LogInfo("EndOpen called", new object[0]);
			if (this.directShowThread == null)
			{
				LogWarning("EndOpen was called after DirectShowThread was shut down.", new object[0]);
			}
			AsyncDispatcher.EndWorkItem(ar);
		}

		public void ForcePause()
		{
			if (this.directShowThread != null)
			{
				this.directShowThread.ForcePause();
			}
		}

		/// <summary>
		/// Differs from GetCurrentImageRenderer only in passing true instead of false to
		/// GetCurrentImage; both return null without a worker.
		/// </summary>
		public BitmapSource GetCurrentImageDecoder()
		{
			if (this.directShowThread != null)
			{
				return this.directShowThread.GetCurrentImage(true);
			}
			return null;
		}

		public BitmapSource GetCurrentImageRenderer()
		{
			if (this.directShowThread != null)
			{
				return this.directShowThread.GetCurrentImage(false);
			}
			return null;
		}

		public ValueType GetImageCoords(Point imageCoords)
		{
			if (this.directShowThread != null)
			{
				return this.directShowThread.GetImageCoords(imageCoords);
			}
			// Without a worker the result is a boxed Point at (0, 0).
			Point result = default(Point);
			result.X = 0.0;
			result.Y = 0.0;
			return result;
		}

		/// <summary>
		/// Pause, Play, PosterFramePause, RepaintVideo, Step and Stop all take isClosingLock and
		/// are silently dropped while a close is in progress or no worker exists.
		/// </summary>
		public void Pause()
		{
			lock (this.isClosingLock)
			{
				if (this.directShowThread != null && !this.isClosing)
				{
					this.directShowThread.Pause();
				}
			}
		}

		public void Play()
		{
			lock (this.isClosingLock)
			{
				if (this.directShowThread != null && !this.isClosing)
				{
					this.directShowThread.Play();
				}
			}
		}

		public void PosterFramePause()
		{
			lock (this.isClosingLock)
			{
				if (this.directShowThread != null && !this.isClosing)
				{
					this.directShowThread.PosterFramePause();
				}
			}
		}

		public void RepaintVideo()
		{
			lock (this.isClosingLock)
			{
				if (this.directShowThread != null && !this.isClosing)
				{
					this.directShowThread.RepaintVideo();
				}
			}
		}

		/// <summary>
		/// Calls Win32 ShowWindow directly on the stored handle, bypassing both the worker and the
		/// closing lock.
		/// </summary>
		public unsafe void Show()
		{
			ShowWindow((IntPtr)this.renderWindowHandle, 5);
		}

		public void Step(uint frames)
		{
			lock (this.isClosingLock)
			{
				if (this.directShowThread != null && !this.isClosing)
				{
					this.directShowThread.Step(frames);
				}
			}
		}

		public void Stop()
		{
			lock (this.isClosingLock)
			{
				if (this.directShowThread != null && !this.isClosing)
				{
					this.directShowThread.Stop();
				}
			}
		}

		/// <summary>
		/// Unlike Play or Stop, this call takes no closing lock; it returns false when there is no
		/// worker.
		/// </summary>
		public bool UpdateRenderPosition()
		{
			return this.directShowThread != null && this.directShowThread.UpdateRenderPosition();
		}

		public void Zoom(int x, int y, double level)
		{
			if (this.directShowThread != null)
			{
				this.directShowThread.Zoom(x, y, level);
			}
		}

		public void SelectRenderHardwareStrategy(RenderHardwareStrategy strategy)
		{
		}

		/// <summary>
		/// Off the Dispatcher's thread the call is re-posted through graphEventCallback with the
		/// same code and parameters, and the switch runs only on that thread, so the events are
		/// raised there. Codes not listed are ignored, and an exception from a handler is logged
		/// with its message instead of reaching the caller.
		/// </summary>
		private void GraphEvent(int evCode, int param1, int param2)
		{
			try
			{
				if (!base.Dispatcher.CheckAccess())
				{
					// BeginInvoke queues the call without waiting, so the calling thread is not
					// held up by UI handlers; evCode goes as the single argument and param1 and
					// param2 as the extra argument array.
					base.Dispatcher.BeginInvoke(DispatcherPriority.Normal, this.graphEventCallback, evCode, new object[]
					{
						param1,
						param2
					});
				}
				else
				{
					switch (evCode)
					{
					case 1:
						this.raise_MediaEnded(this, EventArgs.Empty);
						break;
					// These three codes report an error with a zero parameter, while the next
					// group passes param1 through.
					case 2:
					case 513:
					case 32768:
						this.raise_GraphError(this, new GraphErrorArgs((GraphEventCode)evCode, 0));
						break;
					case 3:
					case 6:
					case 7:
					case 8:
					case 85:
						this.raise_GraphError(this, new GraphErrorArgs((GraphEventCode)evCode, param1));
						break;
					case 11:
						this.raise_QualityChanged(this, EventArgs.Empty);
						break;
					case 17:
						// Any non-zero param1 becomes true, so 0 gives false and 5 gives true;
						// step completion below uses the same rule.
						this.raise_BufferingChanged(this, new BufferingChangedEventArgs(param1 != 0));
						break;
					case 36:
						this.raise_StepCompleted(this, new GraphStepCompletedEventArgs(param1 != 0));
						break;
					case 50:
						// param1 is cast straight to VideoPlayerState, so the values it carries
						// must match that enum.
						this.raise_StateChanged(this, new GraphStateChangedEventArgs((VideoPlayerState)param1));
						break;
					case 32769:
						LogWarning("ACSNoConnection Recieved", new object[0]);
						this.raise_SourceFilterReconnectionFailed(this, EventArgs.Empty);
						break;
					}
				}
			}
			catch (Exception value)
			{
				this.LogWarning("Exception in GraphEvent. Exception: {0}", new object[]
				{
					value.Message
				});
			}
		}

		/// <summary>
		/// The message is always treated as a composite format string, even with no args, so
		/// literal braces in it must be doubled or string.Format throws a FormatException.
		/// </summary>
		private void LogDebug(string message, params object[] args)
		{
			this.AddLoggingEvent(global::log4net.Core.Level.Debug, string.Format(message, args));
		}

		private void LogInfo(string message, params object[] args)
		{
			this.AddLoggingEvent(global::log4net.Core.Level.Info, string.Format(message, args));
		}

		private void LogWarning(string message, params object[] args)
		{
			this.AddLoggingEvent(global::log4net.Core.Level.Warn, string.Format(message, args));
		}

		private void LogError(string message, params object[] args)
		{
			this.AddLoggingEvent(global::log4net.Core.Level.Error, string.Format(message, args));
		}

		/// <summary>
		/// Builds the log4net event by hand instead of using the ILog level methods, so fixed
		/// properties such as file and objectId can be attached; the timestamp is taken at the
		/// moment of this call.
		/// </summary>
		private void AddLoggingEvent(global::log4net.Core.Level logLevel, string message)
		{
			if (this.cameraName != string.Empty)
			{
				message += " | Camera name: " + this.cameraName;
			}
			PropertiesDictionary propertiesDictionary = new PropertiesDictionary();
			propertiesDictionary["contextStack"] = "";
			propertiesDictionary["file"] = "LantaRia++.cpp";
			propertiesDictionary["line"] = "";
			propertiesDictionary["method"] = "";
			propertiesDictionary["objectId"] = this.instanceLogId;
			propertiesDictionary["category"] = "";
			LoggingEventData loggingEventData = new LoggingEventData
			{
				TimeStamp = DateTime.Now,
				Level = logLevel,
				LoggerName = log.Logger.Name,
				Properties = propertiesDictionary,
				Message = message
			};
			log.Logger.Log(new LoggingEvent(loggingEventData));
		}

		/// <summary>
		/// Close runs first so the stream is shut down before the worker is disposed. The field is
		/// read into a local once so disposal and nulling act on the same instance, and afterwards
		/// later calls see no worker and a second CleanUp only closes again.
		/// </summary>
		private void CleanUp()
		{
			this.LogInfo("CleanUp() - Closing current video, if any.", new object[0]);
			this.Close();
			DirectShowThread directShowThread = this.directShowThread;
			if (directShowThread != null)
			{
				directShowThread.Dispose();
				this.directShowThread = null;
			}
		}

		/// <summary>
		/// Clearing isClosing before starting the queued item matters, because BeginOpenWorkItem
		/// skips the open while isClosing is true. BeginOpenWorkItem takes the same lock again,
		/// which Monitor allows on the thread that already holds it.
		/// </summary>
		private void OnClosed()
		{
			lock (this.isClosingLock)
			{
				this.isClosing = false;
				WorkItem workItem = this.workItemInQueue;
				this.workItemInQueue = null;
				if (workItem != null)
				{
					this.LogInfo("Opening queued work item.", new object[0]);
					this.BeginOpenWorkItem(workItem);
				}
			}
		}

		/// <summary>
		/// Creates the worker only if none exists, then applies the cached decoder choice, mute
		/// state and volume and subscribes to DispatchWorkerEnded; the render window is attached
		/// only when a handle is already known.
		/// </summary>
		private unsafe void CreateDirectShowHandler()
		{
			if (this.directShowThread == null)
			{
				this.directShowThread = new DirectShowThread(this.graphEventCallback, this.openSucceededCallback, this.onClosedCallback);
				this.directShowThread.UseTelvonexDecoders = this.useTelvonexDecoders;
				this.directShowThread.IsMuted = this.isMuted;
				this.directShowThread.Volume = this.currentVolume;
				this.directShowThread.DispatchWorkerEnded += this.OnDispatchWorkerEnded;
				if (this.renderWindowHandle != null)
				{
					this.directShowThread.SetRenderWindow(this.renderWindowHandle);
				}
			}
		}

		/// <summary>
		/// Throws InvalidOperationException if there is no worker. For the log line, everything
		/// from the first "key=" onward is replaced by a fixed placeholder, so "cam1?key=abc" is
		/// logged as "cam1?" plus the placeholder, while the worker still receives the unmodified
		/// source.
		/// </summary>
		private IAsyncResult BeginOpenInternal(string source, AsyncCallback callback, object userState)
		{
			if (this.directShowThread == null)
			{
				throw new InvalidOperationException("BeginOpenInternal failed: DirectShowThread not instantiated");
			}
			int keyIndex = source.IndexOf("key=");
			string loggedSource;
			if (keyIndex != -1)
			{
				loggedSource = source.Remove(keyIndex) + "key=?*nonce=*?)";
			}
			else
			{
				loggedSource = source;
			}
			this.LogDebug("BeginOpen with source: {0}.", new object[]
			{
				loggedSource
			});
			return this.directShowThread.BeginOpen(new StreamSetupParameters(source, this.mpeg4Deblocking, this.h264QualityMode, false, this.renderAudio, this.hardwareDecodingMode, this.decodingAdapter.DeviceId, this.decodingAdapter.DeviceIndex, this.useDewarpingTransform, this.dewarpOutputHeight, this.borderColor.Color.R | (uint)(this.borderColor.Color.B << 16) | (uint)(this.borderColor.Color.G << 8), this.cameraName), callback, userState);
		}

		/// <summary>
		/// Opens a queued item only if no new close has started and a worker still exists;
		/// otherwise the item is dropped.
		/// </summary>
		private void BeginOpenWorkItem(WorkItem workItem)
		{
			lock (this.isClosingLock)
			{
				if (!this.isClosing && this.directShowThread != null)
				{
					this.directShowThread.BeginOpen(workItem);
				}
			}
		}

		/// <summary>
		/// During a close, the failure is returned as an exception object instead of being thrown,
		/// leaving the caller to act on it; a null result means success and sets openSucceeded.
		/// </summary>
		private Exception OpenSucceeded(int width, int height, bool isUsingSoftware)
		{
			Exception result;
			lock (this.isClosingLock)
			{
				if (this.isClosing)
				{
					result = new QuaraVel("Can't open while closing", 2, ZenteLin.AVE, null);
					return result;
				}
			}
			this.openSucceeded = true;
			result = null;
			return result;
		}

		/// <summary>
		/// All three callbacks are set to null whenever this runs, even if the sender is not a
		/// DirectShowThread.
		/// </summary>
		private void OnDispatchWorkerEnded(object sender, EventArgs e)
		{
			DirectShowThread directShowThread = sender as DirectShowThread;
			if (directShowThread != null)
			{
				directShowThread.DispatchWorkerEnded -= this.dispatchWorkerEndedHandler;
				this.dispatchWorkerEndedHandler = null;
			}
			this.graphEventCallback = null;
			this.openSucceededCallback = null;
			this.onClosedCallback = null;
		}

		/// <summary>
		/// Only the disposing path does any work; with disposing false nothing is released.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DisposeEvents();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
