namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol
{
    /// <summary>
    /// Direction of the audio stream of a SIP call; the lower-case names are the SDP attribute names.
    /// </summary>
    public enum StreamDirection
    {
        SendReceive,
        SendOnly,
        ReceiveOnly,
        sendrecv = SendReceive,
        sendonly = SendOnly,
        recvonly = ReceiveOnly,
    }
}
