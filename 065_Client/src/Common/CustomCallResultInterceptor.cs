/*
 * Turns each intercepted remote call result into one "CallResult" telemetry event in the System
 * category. The event carries the method name, declaring type, response time, parameter info as
 * JSON and whether an exception occurred.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using CA.Core.Reflection;
using CA.Core.Telemetering;
using Newtonsoft.Json;
using WindowsClientApi.Common.Telemetering;
using Telvonex.Remoting.Plugins;

namespace Client.Common
{
    public class CustomCallResultInterceptor : ICallResultInterceptor
    {
        public void Intercept(MethodInfo method, int responseTime, IDictionary<string, int> paramInfo, Exception exception)
        {
            // Methods for which HasAttribute reports ExcludeFromTelemetryAttribute (checked with
            // true) return here, so no event is sent for them.
            if (method.HasAttribute<ExcludeFromTelemetryAttribute>(true))
                return;

            // The response time uses the invariant culture, so its text doesn't depend on the
            // current culture. A null DeclaringType becomes an empty string.
            var eventProperties = new Dictionary<TelemetryProperty, string>
            {
                { TelemetryProperty.MethodName, method.Name },
                { TelemetryProperty.DeclaringTypeName, method.DeclaringType?.FullName ?? string.Empty },
                { TelemetryProperty.OperationTimeInMillisecond, responseTime.ToString(CultureInfo.InvariantCulture) },
                { TelemetryProperty.ParameterInfo, JsonConvert.SerializeObject(paramInfo, Formatting.None) }
            };

            // HandledError is set on both paths, as "True" or "False". Only failed calls also
            // carry the serialized exception information.
            if (exception != null)
            {
                eventProperties.Add(TelemetryProperty.HandledError, string.Format("{0}", true));
                var exceptionInformation = FacadeExceptionHelper.CreateFacadeExceptionInformation(exception);
                eventProperties.Add(TelemetryProperty.ExceptionInformation, JsonConvert.SerializeObject(exceptionInformation, Formatting.None));
            }
            else
            {
                eventProperties.Add(TelemetryProperty.HandledError, string.Format("{0}", false));
            }

            Telemetry.Event(TelemetryCategory.System, "CallResult", eventProperties);
        }
    }
}
