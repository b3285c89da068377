/*
 * Defines an exception that carries a message and an optional underlying cause.
 */
using System;
namespace Lannetor.Component.Telemetry.Exceptions;

public class TelemetryException : Exception
{
    public TelemetryException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
