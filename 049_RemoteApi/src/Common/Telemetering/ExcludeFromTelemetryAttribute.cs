namespace WindowsClientApi.Common.Telemetering
{
    using System;

    /// <summary>
    /// Calls of the marked facade method are not sent to telemetry.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Class, Inherited = true)]
    public sealed class ExcludeFromTelemetryAttribute : Attribute
    {
    }
}
