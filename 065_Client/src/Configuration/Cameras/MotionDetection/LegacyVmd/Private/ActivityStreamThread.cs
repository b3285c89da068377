/*
 * Polls a server for live motion activity of one detection window on one camera, using a
 * background async loop whose state is shared with callers through lock-guarded properties. The
 * outer loop converts the window's centre and size into the server's 0..9999 coordinates and opens
 * a motion handle. The inner loop then fetches one activity value per Pulse into ActivityValue.
 * When Dirty or Stop ends the inner loop, the handle is closed and, while KeepRunning holds,
 * reopened with the current window settings. Start must be called before Pulse has any effect, and
 * Stop also runs on request failures or when the server disconnects.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.MotionDetection.LegacyVmd;
using WindowsClientApi.VideoSourceHandling.MotionDetection.LegacyVmd;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private
{
	internal class ActivityStreamThread
	{
		private readonly IServerInformationService serverInformationService;

		/// <summary>
		/// Awaited once per inner-loop pass, so each Set releases exactly one poll of the motion
		/// value.
		/// </summary>
		private readonly AsyncAutoResetEvent asyncAutoResetEvent = new AsyncAutoResetEvent();

		private IVmd1ConfigurationFacade vmd1ConfigurationFacade;

		private ServerId serverId;

		private bool keepRunning;

		/// <summary>
		/// When true, the inner polling loop exits so the current handle is closed and, if still
		/// running, reopened with fresh window settings.
		/// </summary>
		private bool dirty;

		private int cameraID;

		/// <summary>
		/// Window centre as a fraction of the frame; RunAsync subtracts half the window size to get
		/// the top-left corner.
		/// </summary>
		private double x;

		private double y;

		private double windowHeight;

		private double windowWidth;

		private int activityValue;

		private int objectSize;

		private int history;

		private int sensitivity;

		private bool connected;

		/// <summary>
		/// Upper bound of the server's window coordinate space, so fractions 0..1 map to 0..9999.
		/// </summary>
		private const int CameraResolution = 9999;

		/// <summary>
		/// Guards every field below, because callers set them while the async loop reads them.
		/// </summary>
		private object syncRoot = new object();

		public int CameraID
		{
			get
			{
				lock (syncRoot)
				{
					return cameraID;
				}
			}
			set
			{
				lock (syncRoot)
				{
					cameraID = value;
				}
			}
		}

		public double X
		{
			get
			{
				lock (syncRoot)
				{
					return x;
				}
			}
			set
			{
				lock (syncRoot)
				{
					x = value;
				}
			}
		}

		public double Y
		{
			get
			{
				lock (syncRoot)
				{
					return y;
				}
			}
			set
			{
				lock (syncRoot)
				{
					y = value;
				}
			}
		}

		public double WindowHeight
		{
			get
			{
				lock (syncRoot)
				{
					return windowHeight;
				}
			}
			set
			{
				lock (syncRoot)
				{
					windowHeight = value;
				}
			}
		}

		public double WindowWidth
		{
			get
			{
				lock (syncRoot)
				{
					return windowWidth;
				}
			}
			set
			{
				lock (syncRoot)
				{
					windowWidth = value;
				}
			}
		}

		public int ActivityValue
		{
			get
			{
				lock (syncRoot)
				{
					return activityValue;
				}
			}
			set
			{
				lock (syncRoot)
				{
					activityValue = value;
				}
			}
		}

		public bool Dirty
		{
			get
			{
				lock (syncRoot)
				{
					return dirty;
				}
			}
			set
			{
				lock (syncRoot)
				{
					dirty = value;
				}
			}
		}

		public int ObjectSize
		{
			get
			{
				lock (syncRoot)
				{
					return objectSize;
				}
			}
			set
			{
				lock (syncRoot)
				{
					objectSize = value;
				}
			}
		}

		public int History
		{
			get
			{
				lock (syncRoot)
				{
					return history;
				}
			}
			set
			{
				lock (syncRoot)
				{
					history = value;
				}
			}
		}

		public int Sensitivity
		{
			get
			{
				lock (syncRoot)
				{
					return sensitivity;
				}
			}
			set
			{
				lock (syncRoot)
				{
					sensitivity = value;
				}
			}
		}

		public bool KeepRunning
		{
			get
			{
				lock (syncRoot)
				{
					return keepRunning;
				}
			}
			set
			{
				lock (syncRoot)
				{
					keepRunning = value;
				}
			}
		}

		public bool Connected
		{
			get
			{
				lock (syncRoot)
				{
					return connected;
				}
			}
			set
			{
				lock (syncRoot)
				{
					connected = value;
				}
			}
		}

		/// <summary>
		/// Resolves the configuration facade from the service locator; the second constructor
		/// accepts one directly.
		/// </summary>
		public ActivityStreamThread(ServerId serverId)
			: this(serverId, ServiceLocator.Get<IVmd1ConfigurationFacade>())
		{
		}

		public ActivityStreamThread(ServerId serverId, IVmd1ConfigurationFacade vmd1ConfigurationFacade)
		{
			this.serverId = serverId;
			this.vmd1ConfigurationFacade = vmd1ConfigurationFacade;
			serverInformationService = ServiceLocator.Get<IServerInformationService>();
		}

		/// <summary>
		/// Subscribes before starting the loop so a disconnect during startup still calls Stop. The
		/// loop task is not awaited; it is handed to CrashOnFaulted.
		/// </summary>
		public void Start()
		{
			serverInformationService.ServerConnectionStateChanged += ServerConnectionStateChanged;
			RunAsync().CrashOnFaulted();
		}

		/// <summary>
		/// Setting both Dirty and KeepRunning to false ends both the inner and outer loops. Pulse
		/// then wakes a pending wait so the exit happens without waiting for the next caller pulse.
		/// </summary>
		public void Stop()
		{
			serverInformationService.ServerConnectionStateChanged -= ServerConnectionStateChanged;
			Dirty = true;
			KeepRunning = false;
			Connected = false;
			Pulse();
			Log.Debug("Stopped thread.");
		}

		public void Pulse()
		{
			asyncAutoResetEvent.Set();
		}

		private async Task RunAsync()
		{
			int intermediate = 0;
			KeepRunning = true;
			Connected = true;
			// Stays the empty Guid until a handle is obtained, and the close step is skipped while
			// it is empty.
			Guid handle = new Guid();
			while (KeepRunning)
			{
				// Cleared before the window values are read, so a change made after this point
				// triggers one more reopen.
				Dirty = false;
				try
				{
					// Example: X=0.5, WindowWidth=0.2 gives (int)(4999.5-999.9)=3999 and width
					// (int)1999.8=1999; the corner is clamped into 0..9999.
					int x = Math.Min(Math.Max((int)(X * CameraResolution - WindowWidth * CameraResolution / 2.0), 0), CameraResolution);
					int y = Math.Min(Math.Max((int)(Y * CameraResolution - WindowHeight * CameraResolution / 2.0), 0), CameraResolution);
					int width = (int)(WindowWidth * CameraResolution);
					int height = (int)(WindowHeight * CameraResolution);
					// Formatted before the shift below, so a failed check reports the unshifted
					// sums.
					string xMessage = string.Format(CultureInfo.InvariantCulture, "Incorrect value, x+width={0}", x + width);
					string yMessage = string.Format(CultureInfo.InvariantCulture, "Incorrect value, y+height={0}", y + height);
					string widthMessage = string.Format(CultureInfo.InvariantCulture, "Incorrect value, width={0}", width);
					string heightMessage = string.Format(CultureInfo.InvariantCulture, "Incorrect value, height={0}", height);
					// Pushes the window back inside the frame. Example: x=8499, width=1999 gives
					// 10498, so x becomes 8000 and x+width=9999.
					y -= Math.Max(y + height - CameraResolution, 0);
					x -= Math.Max(x + width - CameraResolution, 0);
					Asserter.Requires(x + width <= CameraResolution, xMessage);
					Asserter.Requires(y + height <= CameraResolution, yMessage);
					Asserter.Requires(width >= 0, widthMessage);
					Asserter.Requires(height >= 0, heightMessage);
					// On failure, Stop ends both loops; handle then keeps its previous value.
					Guid guid = await vmd1ConfigurationFacade.GetMotionHandleAsync((ServerIdDto)serverId, CameraID, x, y, width, height, Sensitivity, History, ObjectSize, CancellationToken.None);
					handle = guid;
				}
				catch (CameraMotionException)
				{
					Stop();
				}
				catch (CommunicationException exception)
				{
					Log.Warn("Communication Exception occurred while retrieving motion handle, {0}", exception);
					Stop();
				}
				// Polls until Stop or a Dirty request. A failed request calls Stop, so the loop
				// ends after this pass.
				while (KeepRunning && !Dirty)
				{
					try
					{
						intermediate = await vmd1ConfigurationFacade.GetMotionValueAsync((ServerIdDto)serverId, handle, CancellationToken.None);
						Log.Debug("Received: {0}", intermediate);
					}
					catch (CameraMotionException)
					{
						Stop();
					}
					catch (InvalidMotionHandleException)
					{
						Stop();
					}
					catch (FaultException exception)
					{
						Log.Warn("Fault Exception occurred while retrieving motion value, {0}", exception);
						Stop();
					}
					catch (CommunicationException exception)
					{
						Log.Warn("Communication Exception occurred while retrieving motion value, {0}", exception);
						Stop();
					}
					// After a failed request, this republishes the last successfully received
					// value, or 0 if none was received.
					ActivityValue = intermediate;
					// Blocks until the next Pulse, so the poll rate is set entirely by the caller.
					await asyncAutoResetEvent.WaitAsync(CancellationToken.None);
				}
				// Close failures are only logged so the outer loop can still reopen or finish.
				if (handle != default(Guid))
				{
					try
					{
						await vmd1ConfigurationFacade.CloseMotionHandleAsync((ServerIdDto)serverId, handle, CancellationToken.None);
					}
					catch (InvalidMotionHandleException)
					{
						Log.Warn("Error closing motion handle. Invalid motion handle");
					}
					catch (FaultException exception)
					{
						Log.Warn("Fault Exception occurred while closing motion handle, {0}", exception);
					}
					catch (CommunicationException exception)
					{
						Log.Warn("Communication Exception occurred while closing motion handle, {0}", exception);
					}
					catch (ObjectDisposedException exception)
					{
						Log.Warn("Motion handle is already closed, {0}", exception);
					}
					Log.Debug("Closing motion handle.");
				}
			}
		}

		/// <summary>
		/// Ignores events for other servers; any state other than Connected for this server stops
		/// polling.
		/// </summary>
		private void ServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
		{
			if (e.ServerId == serverId && e.NewConnectionState != ServerConnectionState.Connected)
			{
				Stop();
			}
		}
	}
}
