using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using System;

namespace MediaServer.MediaStreaming.RtspOverHttp
{
    /// <summary>
    /// The RTSP over HTTP resource
    /// </summary>
    public abstract class RtspOverHttpResource : IMediaResource, IDisposable
    {
        private readonly ILog log = Log.Create();

        private readonly object syncRoot = new object();

        /// <summary>
        /// The state object
        /// </summary>
        private readonly RtspResourceStateObject stateObject;

        /// <summary>
        /// The state of the resource
        /// </summary>
        private RtspResourceState state;

        /// <summary>
        /// Specify if the object is disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="RtspOverHttpResource" /> class.
        /// </summary>
        /// <param name="player">The media frame stream player</param>
        protected RtspOverHttpResource(MediaFrameStreamPlayer player)
        {
            log.Debug("Creating");
            // The 60 is passed to the state object along with the inactivity callback, so an idle
            // timeout raises OnInactivity and returns the session to its initial state.
            this.stateObject = new RtspResourceStateObject(player, 60)
                                   {
                                       InactivityHandler = this.OnInactivity
                                   };
            this.state = new InitRtspResourceState(this.stateObject);
        }

        /// <summary>
        /// Called when a write request is initiated
        /// </summary>
        /// <param name="packet">The RTSP packet recevied</param>
        public void Write(Rtsp.RtspPacket packet)
        {
            lock (this.syncRoot)
            {
                // Each state returns the state that follows it, so the request drives the
                // transition, and the lock keeps concurrent writes from racing on the assignment.
                this.state = this.state.Write(packet);
            }
        }

        /// <summary>
        /// Called when a read request is initiated
        /// </summary>
        /// <returns>The read RTSP packet</returns>
        public Rtsp.RtspPacket Read()
        {
            // Reads take no lock and go straight to the player, so a read can overlap a state
            // change made under syncRoot.
            return this.stateObject.MediaFrameStreamPlayer.Read();
        }

        /// <summary>
        /// Called when a resource is stopped
        /// </summary>
        public void Stop()
        {
            log.Debug("Stop");
            lock (this.syncRoot)
            {
                // The player is stopped before the state is reset, so the fresh
                // InitRtspResourceState never sees a player that is still running.
                this.stateObject.MediaFrameStreamPlayer.Stop();
                // The timer may not exist yet when Stop comes before any state has created it.
                if (this.stateObject.InactivityTimer != null)
                {
                    this.stateObject.InactivityTimer.Stop();
                }

                // Resetting to the initial state lets the same resource accept a new RTSP session
                // after a stop.
                this.state = new InitRtspResourceState(this.stateObject);
            }

            log.Trace("Stopped");
        }

        /// <summary>
        /// Shutdown the media provider associated to this resource
        /// 
        /// Required when there is a parameter change (e.g the user has changed the resolution of the stream)
        /// 
        /// </summary>
        public void Shutdown()
        {
            log.Debug("Shutdown");
            // This runs outside the lock and leaves the current state unchanged; it only releases
            // the media provider behind the player.
            this.stateObject.MediaFrameStreamPlayer.Shutdown();
        }


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Free managed resources.
                    log.Debug("Disposing");
                    this.stateObject.Dispose();
                }
            }

            // Setting the flag outside the check leaves repeat calls with no effect, so the state
            // object is disposed at most once.
            this.disposed = true;
        }

        /// <summary>
        /// Called when a timeout due to inactivity occurs
        /// </summary>
        private void OnInactivity()
        {
            log.Trace("begin");
            lock (this.syncRoot)
            {
                // Unlike Stop, this dereferences the timer without a null check, because the timer
                // exists whenever this callback fires.
                this.stateObject.InactivityTimer.Stop();
                this.stateObject.MediaFrameStreamPlayer.Stop();
                // This matches Stop, so an inactive session and an explicitly stopped one reach
                // the same initial state.
                this.state = new InitRtspResourceState(this.stateObject);
            }

            log.Trace("end");
        }
    }
}
