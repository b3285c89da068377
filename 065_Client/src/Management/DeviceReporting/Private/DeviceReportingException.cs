/*
 * Exception for device reporting failures. One constructor takes a message alone; the other also
 * wraps the exception that caused the failure.
 */
namespace Client.Management.DeviceReporting.Private
{
    using System;

    internal class DeviceReportingException : Exception
    {
        public DeviceReportingException(string message) : base(message)
        {
        }

        public DeviceReportingException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
