namespace Telvonex.Acs.ServiceApi.NatsCommunication.Connection.Status
{
    /// <summary>
    /// Hears of the connection events of the clients a component creates.
    /// </summary>
    public interface INatsClientConnectionEventListener
    {
        void OnConnectionEvent(ConnectionEvent connectionEvent, string clientId, ConnectionState connectionState);
    }
}
