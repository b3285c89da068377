using System;
using System.Collections.Concurrent;
using System.Linq;
using CA.Core.Telemetering;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering;

/// <summary>
/// Telemetry source for telemetry of the calls from embedded WebViews2 to JS Objects.
/// </summary>
internal interface IJsObjectsTelemetryService : ITelemetrySource
{
    /// <summary>
    /// Registers calls to the JS objects by the embedded web browsers.
    /// </summary>
    /// <param name="namespaceString">The namespace of the object that has been called.</param>
    /// <param name="method">The method of the object that has been called.</param>
    /// <param name="responseTimeInMs">Time it took to execute the method in milliseconds.</param>
    /// <param name="exception">Exception in case of failed calls.</param>
    void RegisterJsObjectMethodCall(string namespaceString, string method, int responseTimeInMs, [CanBeNull] Exception? exception = null);
}
