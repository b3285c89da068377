/*
 * Keeps a live motion-activity reading for one rectangular window of a camera by polling a server
 * through the motion-detection facade. Start subscribes to server connection changes and launches
 * RunAsync. RunAsync turns the fractional window settings into an integer grid rectangle, obtains
 * a motion handle, then fetches one motion value per Pulse and stores it in ActivityValue. To
 * apply new window or detector settings, a caller sets Dirty and pulses, and the loop closes the
 * handle and opens a new one with the current values. Stop ends the loop; it can be called by a
 * caller, by the loop on errors, or when the server leaves the Controlled state. Settings and
 * flags are shared between the caller and the loop, and each property locks syncRoot.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    using System;
    using System.Globalization;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Video.MotionDetection.Vmd1;

    internal class ActivityStreamThread
    {
        /// <summary>
        /// Size of the integer grid that window positions and sizes are scaled to before they are
        /// sent; DtoDOConverter uses the same value.
        /// </summary>
        private const int CameraResolution = 9999;
        /// <summary>
        /// Set by Pulse and awaited by the polling loop after each value, so the loop advances one
        /// poll per pulse.
        /// </summary>
        private readonly AsyncAutoResetEvent asyncAutoResetEvent = new AsyncAutoResetEvent();
        private readonly IServerInformationService serverInformationService;
        private readonly IVmd1ConfigurationFacade vmd1ConfigurationFacade;
        private readonly ServerId serverId;
        /// <summary>
        /// Guards the flags and every field below, but each property holds the lock for a single
        /// read or write only, so the loop's reads of X, WindowWidth and the rest are separate
        /// steps, not one snapshot.
        /// </summary>
        private object syncRoot = new object();
        /// <summary>
        /// Cleared by Stop; both loops in RunAsync end when it is false.
        /// </summary>
        private bool keepRunning;
        /// <summary>
        /// Set to make the loop drop the current motion handle and request a new one; RunAsync
        /// clears it at the start of each outer pass.
        /// </summary>
        private bool dirty;

        // Thread-protected members
        private int cameraID;
        private double x;
        private double y;
        private double windowHeight;
        private double windowWidth;
        private int activityValue;
        private int objectSize;
        private int history;
        private int sensitivity;
        private bool connected;
        public ActivityStreamThread(ServerId serverId)
            : this(serverId, ServiceLocator.Get<IVmd1ConfigurationFacade>())
        {
        }

        /// <summary>
        /// Lets the facade be supplied; the server information service is still taken from the
        /// service locator.
        /// </summary>
        public ActivityStreamThread(ServerId serverId, IVmd1ConfigurationFacade vmd1ConfigurationFacade)
        {
            this.serverId = serverId;
            this.vmd1ConfigurationFacade = vmd1ConfigurationFacade;

            this.serverInformationService = ServiceLocator.Get<IServerInformationService>();
        }

        public int CameraID
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.cameraID;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.cameraID = value;
                }
            }
        }

        /// <summary>
        /// Horizontal centre of the window as a fraction of the picture width; RunAsync subtracts
        /// half of WindowWidth from it to get the left edge.
        /// </summary>
        public double X
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.x;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.x = value;
                }
            }
        }

        public double Y
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.y;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.y = value;
                }
            }
        }

        public double WindowHeight
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.windowHeight;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.windowHeight = value;
                }
            }
        }

        public double WindowWidth
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.windowWidth;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.windowWidth = value;
                }
            }
        }

        /// <summary>
        /// Last motion value written by the loop; after a failed poll the loop writes the previous
        /// value again.
        /// </summary>
        public int ActivityValue
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.activityValue;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.activityValue = value;
                }
            }
        }

        /// <summary>
        /// Setting this alone does not restart the handle, because the loop only rechecks it after
        /// Pulse releases its wait.
        /// </summary>
        public bool Dirty
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.dirty;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.dirty = value;
                }
            }
        }

        public int ObjectSize
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.objectSize;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.objectSize = value;
                }
            }
        }

        public int History
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.history;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.history = value;
                }
            }
        }

        public int Sensitivity
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.sensitivity;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.sensitivity = value;
                }
            }
        }

        public bool KeepRunning
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.keepRunning;
                }
            }

            set
            {
                lock (this.syncRoot)
                {
                    this.keepRunning = value;
                }
            }
        }

        /// <summary>
        /// Set true when RunAsync begins and false by Stop; the loop itself never reads it.
        /// </summary>
        public bool Connected
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.connected;
                }
            }
            set
            {
                lock (this.syncRoot)
                {
                    this.connected = value;
                }
            }
        }

        /// <summary>
        /// Subscribes before the loop starts; the returned task is not awaited and is handed to
        /// FailOnFaulted.
        /// </summary>
        public void Start()
        {
            this.serverInformationService.ServerConnectionStateChanged += this.ServerConnectionStateChanged;
            this.RunAsync().FailOnFaulted();
        }

        /// <summary>
        /// Dirty and KeepRunning are set before Pulse so the released loop sees both and leaves the
        /// inner and the outer loop; it is also called from RunAsync's own catch blocks.
        /// </summary>
        public void Stop()
        {
            this.serverInformationService.ServerConnectionStateChanged -= this.ServerConnectionStateChanged;

            this.Dirty = true;
            this.KeepRunning = false;
            this.Connected = false;
            this.Pulse();

            Log.Debug("Stopped thread.");
        }

        public void Pulse()
        {
            this.asyncAutoResetEvent.Set();
        }

        /// <summary>
        /// Each outer pass builds a rectangle, opens a motion handle, polls until Dirty or a stop,
        /// then closes the handle.
        /// </summary>
        private async Task RunAsync()
        {
            // Kept outside both loops so a failed poll republishes the last good value instead of
            // zero.
            var activityValue = 0;

            this.KeepRunning = true;
            this.Connected = true;

            // Stays Guid.Empty until a handle is obtained, which is how the close step below knows
            // there is nothing to close.
            var motionHandle = Guid.Empty;

            while (this.KeepRunning)
            {
                this.Dirty = false;

                try
                {
                    // Converts centre and size fractions to a top-left corner on the grid and
                    // clamps it to 0..9999; for example, X 0.5 with WindowWidth 0.2 gives x
                    // (int)(4999.5 - 999.9) = 3999 and width 1999. X 0.05 gives -499, which is
                    // clamped to 0.
                    var x = Math.Min(Math.Max((int)((this.X * CameraResolution) - (this.WindowWidth * CameraResolution / 2d)), 0), CameraResolution);
                    var y = Math.Min(Math.Max((int)((this.Y * CameraResolution) - (this.WindowHeight * CameraResolution / 2d)), 0), CameraResolution);
                    var width = (int)(this.WindowWidth * CameraResolution);
                    var height = (int)(this.WindowHeight * CameraResolution);

                    // These messages are formatted before the shift below, so a failed check
                    // reports the unshifted sums.
                    var assertionWidth = string.Format(CultureInfo.InvariantCulture, "Incorrect value, x+width={0}", x + width);
                    var assertionHeight = string.Format(CultureInfo.InvariantCulture, "Incorrect value, y+height={0}", y + height);
                    var assertionWidth2 = string.Format(CultureInfo.InvariantCulture, "Incorrect value, width={0}", width);
                    var assertionHeight2 = string.Format(CultureInfo.InvariantCulture, "Incorrect value, height={0}", height);
                    // Moves the rectangle back by its overhang past the far edge, so afterwards
                    // y+height and x+width are at most 9999; for example, X 0.95 with WindowWidth
                    // 0.2 gives x 8499 and width 1999, a sum of 10498, so x becomes 8000.
                    y = y - Math.Max(y + height - CameraResolution, 0);
                    x = x - Math.Max(x + width - CameraResolution, 0);
                    Asserter.Requires(x + width <= CameraResolution, assertionWidth);
                    Asserter.Requires(y + height <= CameraResolution, assertionHeight);
                    Asserter.Requires(width >= 0, assertionWidth2);
                    Asserter.Requires(height >= 0, assertionHeight2);

                    // The sensitivity, history and object size sent here stay fixed for this
                    // handle until Dirty forces a new one.
                    motionHandle = await this.vmd1ConfigurationFacade.GetMotionHandleAsync((ServerIdDto)this.serverId, this.CameraID, x, y, width, height, this.Sensitivity, this.History, this.ObjectSize, CancellationToken.None);
                }
                catch (CameraMotionException)
                {
                    // Stop clears KeepRunning, so the polling loop is skipped and the outer loop
                    // ends after the close step.
                    this.Stop();
                }
                catch (CommunicationException communicationException)
                {
                    Log.Warn("Communication Exception occurred while retrieving motion handle, {0}", communicationException);

                    this.Stop();
                }

                // Runs one poll per Pulse and ends when Stop clears KeepRunning or a caller sets
                // Dirty.
                while (this.KeepRunning && !this.Dirty)
                {
                    try
                    {
                        activityValue = await this.vmd1ConfigurationFacade.GetMotionValueAsync((ServerIdDto)this.serverId, motionHandle, CancellationToken.None);
                        Log.Debug("Received: {0}", activityValue);
                    }
                    catch (CameraMotionException)
                    {
                        this.Stop();
                    }
                    catch (InvalidMotionHandleException)
                    {
                        this.Stop();
                    }
                    catch (FaultException faultException)
                    {
                        Log.Warn("Fault Exception occurred while retrieving motion value, {0}", faultException);

                        this.Stop();
                    }
                    catch (CommunicationException communicationException)
                    {
                        Log.Warn("Communication Exception occurred while retrieving motion value, {0}", communicationException);

                        this.Stop();
                    }

                    this.ActivityValue = activityValue;
                    // Blocks until Pulse; after an error, Stop has already called Pulse, so the
                    // loop goes on to recheck its condition and leave.
                    await this.asyncAutoResetEvent.WaitAsync(CancellationToken.None);
                }

                // Closes the handle before a new one is requested or the loop ends; close errors
                // are only logged, so the loop can still restart or finish.
                if (motionHandle != Guid.Empty)
                {
                    try
                    {
                        await this.vmd1ConfigurationFacade.CloseMotionHandleAsync((ServerIdDto)this.serverId, motionHandle, CancellationToken.None);
                    }
                    catch (InvalidMotionHandleException)
                    {
                        Log.Warn("Error closing motion handle. Invalid motion handle");
                    }
                    catch (FaultException faultException)
                    {
                        Log.Warn("Fault Exception occurred while closing motion handle, {0}", faultException);
                    }
                    catch (CommunicationException communicationException)
                    {
                        Log.Warn("Communication Exception occurred while closing motion handle, {0}", communicationException);
                    }
                    catch (ObjectDisposedException objectDisposedException)
                    {
                        Log.Warn("Motion handle is already closed, {0}", objectDisposedException);
                    }

                    Log.Debug("Closing motion handle.");
                }
            }
        }

        /// <summary>
        /// Acts only for this object's server and for any state other than Controlled; events for
        /// other servers are ignored.
        /// </summary>
        private void ServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.ServerId == this.serverId && e.CurrentState != ServerConnectionState.Controlled)
            {
                this.Stop();
            }
        }
    }
}
