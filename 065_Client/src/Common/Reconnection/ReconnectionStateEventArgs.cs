/*
 * Carries the aggregated reconnection state and, when the event was caused by a server
 * connection-state change, that server's file and protocol versions; both versions default to
 * null. ReconnectionState returns the same value as AggregatedReconnectionState.
 */
namespace Client.Common.Reconnection;

public class ReconnectionStateEventArgs : EventArgs
{
    public ReconnectionStateEventArgs(
        ReconnectionState aggregatedReconnectionState,
        Version? serverFileVersion = null,
        Version? serverProtocolVersion = null)
    {
        AggregatedReconnectionState = aggregatedReconnectionState;
        ServerFileVersion = serverFileVersion;
        ServerProtocolVersion = serverProtocolVersion;
    }

    public ReconnectionState AggregatedReconnectionState { get; }

    public ReconnectionState ReconnectionState => AggregatedReconnectionState;

    public Version? ServerFileVersion { get; }
    public Version? ServerProtocolVersion { get; }
}
