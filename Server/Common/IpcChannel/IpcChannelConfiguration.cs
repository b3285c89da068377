namespace Server.Common.IpcChannel
{
    public class IpcChannelConfiguration : IIpcChannelConfiguration
    {
        public IpcChannelConfiguration(string portName)
        {
            PortName = portName;
        }

        public string PortName { get; }
    }
}
