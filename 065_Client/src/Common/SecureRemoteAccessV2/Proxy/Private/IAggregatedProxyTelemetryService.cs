namespace Client.Common.SecureRemoteAccessV2.Proxy.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Telvonex.Core.DependencyInjection;

    /// <summary>
    /// What callers use of <see cref="AggregatedProxyTelemetryService"/>.
    /// </summary>
    internal interface IAggregatedProxyTelemetryService
    {
        void ResetAggregatedTelemetry();

        Dictionary<string, int> GetAggregatedTelemetry();

        void AggregateTelemetryMessage(string message);
    }
}
