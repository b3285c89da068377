namespace Setup.SendTelemetry.CustomExceptions;

using System;

/// <summary>
/// A failed installer action, reported to telemetry as an exception named after it.
/// </summary>
internal class MsiException : Exception
{
    public MsiException(string action)
        : base(action)
    {
    }
}
