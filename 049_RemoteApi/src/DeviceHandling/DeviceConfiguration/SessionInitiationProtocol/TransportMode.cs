namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol
{
    /// <summary>
    /// Transport of a SIP account's signalling.
    /// </summary>
    public enum TransportMode
    {
        Udp,
        Tcp,
    }
}
