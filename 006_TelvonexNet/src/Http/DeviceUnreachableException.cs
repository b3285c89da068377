using System;

namespace Telvonex.Net.Http
{
    /// <summary>
    /// No local network interface reaches the device.
    /// </summary>
    public class DeviceUnreachableException : Exception
    {
        public DeviceUnreachableException(string message)
            : base(message)
        {
        }

        public DeviceUnreachableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
