namespace Telvonex.Web.DeviceSignalChannel
{
    /// <summary>
    /// The signal channel service failed (the device has no signal channel).
    /// </summary>
    public class ServerErrorException : TelvonexWebException
    {
        public ServerErrorException(string message) : base(message)
        {
        }
    }
}
