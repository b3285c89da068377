namespace Server.Common.IpcChannel
{
    public interface IIpcChannelConfiguration
    {
        /// <summary>The port name of the server's IPC channel (ipc://PortName/...).</summary>
        string PortName { get; }
    }
}
