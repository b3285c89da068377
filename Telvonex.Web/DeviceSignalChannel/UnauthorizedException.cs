namespace Telvonex.Web.DeviceSignalChannel
{
    /// <summary>
    /// The signal channel service refused the client (not allowed to reach that device).
    /// </summary>
    public class UnauthorizedException : TelvonexWebException
    {
        public UnauthorizedException(string message) : base(message)
        {
        }
    }
}
