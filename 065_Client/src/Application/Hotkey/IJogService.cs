using System;

namespace Client.Application.Hotkey
{
    /// <summary>
    /// Interface for jog service.
    /// </summary>
    public interface IJogService
    {
        /// <summary>
        /// Occurs when the jog wheel is moved.
        /// </summary>
        event EventHandler<JogShuttleEventArgs> JogMoved;

        /// <summary>
        /// Occurs when the jog shuttle is moved.
        /// </summary>
        event EventHandler<JogShuttleEventArgs> ShuttleMoved;

        /// <summary>
        /// Gets or sets a value indicating whether the service is paused.
        /// </summary>
        bool IsPaused { get; set; }

        /// <summary>
        /// Starts the jog service.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the jog service.
        /// </summary>
        void Stop();
    }
}
