namespace Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Status
{
    /// <summary>
    /// State of a client's broker connection after a connection event.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Reconnecting,
        Closed,
    }
}
