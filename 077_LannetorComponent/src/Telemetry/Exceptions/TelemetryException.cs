/*
 * Wraps telemetry failures with a message and an optional inner exception.
 */
namespace Lannetor.Component.Telemetry.Exceptions;

public class TelemetryException : Exception
{
    public TelemetryException(string message, Exception innerException = null) : base(message, innerException)
    {
    }
}
