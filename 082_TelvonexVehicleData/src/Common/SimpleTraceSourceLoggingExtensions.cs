using System.Diagnostics;
using Telvonex.Vehicle.Data.Common;

namespace Microsoft.Extensions.Logging;

internal static class SimpleTraceSourceLoggingExtensions
{
    /// <summary>
    /// Logs from Information up to the trace listeners of a source named after the application.
    /// </summary>
    public static ILoggingBuilder AddSimpleTraceSource(this ILoggingBuilder builder) =>
        builder.AddTraceSource(new SourceSwitch(StringConstants.ApplicationName) { Level = SourceLevels.Information });
}
