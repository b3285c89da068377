namespace Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Status
{
    /// <summary>
    /// What happened to a client's broker connection.
    /// </summary>
    public enum ConnectionEvent
    {
        Connected,
        Reconnected,
        Disconnected,
        ClientDisconnectRequestReceived,
        ConnectionClosedUnexpectedly,
    }
}
