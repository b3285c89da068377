/*
 * Exception for device report creation that records whether it came from cancellation; the
 * wrapping constructor always sets WasCanceled to false.
 */
namespace Client.Management.DeviceReporting;

using System;

internal class DeviceReportingException : Exception
{
    public DeviceReportingException(bool wasCanceled)
        : base("Device report creation was canceled")
    {
        WasCanceled = wasCanceled;
    }

    public DeviceReportingException(string message, Exception innerException)
        : base(message, innerException)
    {
        WasCanceled = false;
    }

    public bool WasCanceled { get; private set; }
}
