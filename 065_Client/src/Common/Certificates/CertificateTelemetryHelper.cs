/*
 * Wraps an awaited API call so that any exception it throws is first logged and reported as
 * maintenance telemetry, tagged with the server ID and the calling method's name.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.Telemetering;
using System.Runtime.CompilerServices;

namespace Client.Common.Certificates
{
    internal static class CertificateTelemetryHelper
    {
        public static async Task<T?> MakeApiCallAsync<T>(Func<Task<T>> func, ServerId serverId, [CallerMemberName] string methodName = "")
            where T : class
        {
            T? result = null;

            try
            {
                result = await func();
            }
            catch (Exception ex) when (SendTelemetryAndReturnFalse(ex, serverId, methodName))
            { }

            return result;
        }

        /// <summary>
        /// Runs as an exception filter, before the stack unwinds; returning false means the empty
        /// catch is never entered, so the exception still reaches the caller.
        /// </summary>
        private static bool SendTelemetryAndReturnFalse(Exception ex, ServerId serverId, string methodName)
        {
            Log.Debug($"{methodName} failed to call API on server {serverId}. Sending telemetry. {ex}");

            Telemetry.Exception(TelemetryCategory.Maintenance, ex, new TelemetryProperties
            {
                [TelemetryProperty.ServerId] = serverId.ToString(),
                [TelemetryProperty.CallingMethod] = methodName
            });

            return false;
        }
    }
}
