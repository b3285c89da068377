using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using DatabaseManagement.Telemetry;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Telemetry;

#pragma warning disable SA1516

namespace DbConsole.Telemetering
{
    /// <summary>
    /// Implementation of <see cref="ITelemetry"/> as a dependency injection "singleton".
    /// </summary>
    [SingleInstance]
    internal class Telemetry : ITelemetry, ITelemetryLifetimeHandler
    {
        /// <summary>
        /// The field is static so that the static EventAsync and ExceptionAsync can reach the
        /// instance that dependency injection sets. Before that, they do nothing.
        /// </summary>
        private static ITelemetryInstance? telemetryInstance;
       

        public Telemetry(ITelemetryInstance telemetryInstance)
        {
            Telemetry.telemetryInstance = telemetryInstance;
        }


        // Documented in ITelemetryLifetimeHandler.
        public void Initialize()
        {
            try
            {
                // Debug builds always enable telemetry. Otherwise it is enabled only when the
                // stored setting is exactly "1".
                if (Build.IsDebug || GetMayShareAnonymousData())
                {
                    telemetryInstance.Enable(onlyIfDisabledByOptOut: true);
                    return;
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Never fail due to telemetry, but do log it
                Log.Warn($"Failed to read telemetry configuration, disabling telemetry. Exception: {ex}");
            }

            // Reached when consent is absent or reading it threw, so a configuration error leaves
            // telemetry disabled.
            telemetryInstance.Disable(onlyIfEnabledByOptIn: true);
        }

        // Documented in ITelemetryLifetimeHandler.
        // Blocks until all remaining telemetry has been sent.
        public void Dispose()
        {
            telemetryInstance.Flush();
        }



        // Documented in ITelemetry.
        public void Event(string category, string eventName, params (TelemetryProperty Property, string Value)[] properties)
        {
            // Flushing after every event makes each call block until the data is sent.
            telemetryInstance.Event(category, eventName, properties.Select(x => (x.Property.ToString(), x.Value)).ToDictionary(x => x.Item1, x => x.Item2));
            telemetryInstance.Flush();
        }

        /// <summary>
        /// Sends an event, if telemetry is set up, and flushes the telemetry.
        /// </summary>
        public static async Task EventAsync(string category, string eventName, Dictionary<string, string> properties, CancellationToken ct = default)
        {
            telemetryInstance?.Event(category, eventName, properties);
            await (telemetryInstance?.FlushAsync(ct) ?? Task.CompletedTask);
        }

        /// <summary>
        /// Sends an exception, if telemetry is set up, and flushes the telemetry.
        /// </summary>
        public static async Task ExceptionAsync(string category, Exception exception, bool isFatal = false, CancellationToken ct = default)
        {
            await (telemetryInstance?.ExceptionAsync(category, exception, isFatal, ct) ?? Task.CompletedTask);
            await (telemetryInstance?.FlushAsync(ct) ?? Task.CompletedTask);
        }



        private static bool GetMayShareAnonymousData()
        {
            // Consent is stored only in the Windows registry. Any value other than "1", or a
            // missing one, means no consent.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return string.Equals(RegistryHelper.GetRegistryStringValueOrDefault(RegistryLocation.MayShareAnonymousData), "1", StringComparison.Ordinal);
            }

            if (Build.IsDebug)
            {
                return false;
            }

            // On other platforms, release builds throw here, and Initialize catches this and
            // disables telemetry.
            throw new PlatformNotSupportedException();
        }
    }
}

#pragma warning restore SA1516
