namespace Client.Common.RemoteAccess
{
    /// <summary>
    /// How the client reaches a server: directly (none), through the relay, or peer to peer.
    /// </summary>
    public enum RemoteAccessConnectionType
    {
        None,
        Relay,
        PeerToPeer
    }
}
