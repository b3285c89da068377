using System;

namespace Client.Common.Reconnection
{
    /// <summary>
    /// Unknown is the default value, used before any state is known.
    /// </summary>
    public enum ReconnectionState
    {
        Unknown,
        Connected,
        Reconnecting,
        Failed,
        NotConnected,
        Disconnecting,
        ReconnectionFailed,
    }

    /// <summary>
    /// Service for handling application reconnections to remote servers.
    /// </summary>
    public interface IReconnectionService
    {
        event EventHandler<ReconnectionStateEventArgs> AnyReconnectionStateChanged;

        /// <summary>
        /// Raised together with AnyReconnectionStateChanged, with the same arguments.
        /// </summary>
        event EventHandler<ReconnectionStateEventArgs> ReconnectionStateChanged;
    }
}
