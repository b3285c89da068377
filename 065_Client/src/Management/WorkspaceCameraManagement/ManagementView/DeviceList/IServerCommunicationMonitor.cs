using System;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    /// <summary>
    /// Counts open server requests so the UI can show activity.
    /// </summary>
    public interface IServerCommunicationMonitor
    {
        /// <summary>
        /// Occurs when the value of <see cref="IsCommunicatingWithAnyServer"/> has changed.
        /// </summary>
        event EventHandler<EventArgs> IsCommunicatingWithAnyServerChanged;

        /// <summary>
        /// Gets a value indicating whether we are currently communicating with any server.
        /// </summary>
        /// <remarks>
        /// This is particularly interesting when we are waiting for operations for discovering devices etc.
        /// </remarks>
        /// <see cref="IsCommunicatingWithAnyServerChanged"/>
        bool IsCommunicatingWithAnyServer { get; }

        /// <summary>
        /// Each increment should be paired with a decrement, also on failure, or
        /// IsCommunicatingWithAnyServer stays true.
        /// </summary>
        void IncrementOpenServerRequests();
        /// <summary>
        /// Decrementing without a matching increment leaves the count wrong.
        /// </summary>
        void DecrementOpenServerRequests();
    }
}
