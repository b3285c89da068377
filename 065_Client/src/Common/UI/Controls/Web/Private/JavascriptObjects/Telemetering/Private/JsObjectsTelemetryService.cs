/*
 * Aggregates timing and outcome statistics for bridge method calls, keeping one entry per
 * namespace-dot-method key and reporting them as telemetry records. Every registered call also
 * forwards its exception, which may be null, to the exception statistics service under a group
 * added in the constructor. GetTelemetryAsync drains the dictionary, so each report covers only
 * calls made since the previous one. The dictionary is only ever reached through Guard.Write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;
using CA.Core.Telemetering;
using CA.Core.Telemetering.ExceptionStatistics;
using CA.Core.Telemetering.Models;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering.Private
{
    [SingleInstance]
    internal class JsObjectsTelemetryService : IJsObjectsTelemetryService, ITelemetrySource
    {
        private const string ExceptionGroupId = "WebViewJsObjects";

        private readonly IExceptionStatisticsService exceptionStatisticsService;

        private readonly Guard<Dictionary<string, MethodCallStatistics>> cachedMethodCallStatistics =
            new Guard<Dictionary<string, MethodCallStatistics>>(new Dictionary<string, MethodCallStatistics>(101));

        public JsObjectsTelemetryService(IExceptionStatisticsService exceptionStatisticsService)
        {
            this.exceptionStatisticsService = exceptionStatisticsService;
            // Adds the group once; the service is a single instance.
            this.exceptionStatisticsService.AddGroup(TelemetryCategory.WebViewJsObjects, ExceptionGroupId);
        }
        
        public bool SendTelemetryBeforeClosing => true;

        public void RegisterJsObjectMethodCall(string namespaceString, string method, int responseTimeInMs, Exception exception = null)
        {
            // Example: namespace "usb" and method "Execute" give key "usb.Execute".
            var key = $"{namespaceString}.{method}";
            // The lookup and the insert-or-update run inside one Write callback rather than as
            // separate steps.
            this.cachedMethodCallStatistics.Write(dict =>
            {
                if (!dict.TryGetValue(key, out MethodCallStatistics stats))
                {
                    dict[key] = new MethodCallStatistics(namespaceString, method, responseTimeInMs, exception);
                }
                else
                {
                    stats.Update(responseTimeInMs, exception);
                }
            });
            // Runs for every call, including successful ones with a null exception, and outside
            // the Write callback.
            this.exceptionStatisticsService.AddException(ExceptionGroupId, exception, key);
        }

        public Task<IEnumerable<TelemetryRecord>> GetTelemetryAsync(CancellationToken ct)
        {
            // ToList builds the records now, from the already drained list, rather than lazily
            // when the caller enumerates them.
            return Task.FromResult(GetTelemetryRecords(this.GetAndClearStatistics()).ToList().AsEnumerable());
        }

        private List<MethodCallStatistics> GetAndClearStatistics()
        {
            return this.cachedMethodCallStatistics.Write(dict =>
            {
                // The copy is taken before Clear, so the returned list survives the reset.
                List<MethodCallStatistics> list = dict.Values.ToList();
                dict.Clear();
                return list;
            });
        }

        private static IEnumerable<TelemetryRecord> GetTelemetryRecords(IEnumerable<MethodCallStatistics> stats)
        {
            return stats.Select(s => new TelemetryRecord
            {
                Category = TelemetryCategory.WebViewJsObjects,
                Label = "MethodCallStatistics",
                Properties = s.GetAsTelemetryProperty()
            });
        }
    }
}
