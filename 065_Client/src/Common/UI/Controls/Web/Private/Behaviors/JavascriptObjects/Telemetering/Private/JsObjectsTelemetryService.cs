using Telvonex.Core.DependencyInjection;
using CA.Core.Telemetering;
using CA.Core.Telemetering.ExceptionStatistics;
using CA.Core.Telemetering.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering.Private;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Telemetering.Private
{
    [SingleInstance]
    internal class JsObjectsTelemetryService : IJsObjectsTelemetryService, ITelemetrySource
    {
        private const string ExceptionGroupId = "WebViewJsObjects";

        private readonly IExceptionStatisticsService exceptionStatisticsService;

        /// <summary>
        /// Initial capacity is 101 entries. The dictionary is only accessed through the guard's
        /// Write.
        /// </summary>
        private readonly Guard<Dictionary<string, MethodCallStatistics>> cachedMethodCallStatistics = new(new(101));

        /// <summary>
        /// Initializes a new instance of the <see cref="JsObjectsTelemetryService"/> class.
        /// </summary>
        /// <param name="exceptionStatisticsService">The exception statistics service.</param>
        public JsObjectsTelemetryService(IExceptionStatisticsService exceptionStatisticsService)
        {
            this.exceptionStatisticsService = exceptionStatisticsService;

            // Registers the group that AddException reports under in RegisterJsObjectMethodCall.
            this.exceptionStatisticsService.AddGroup(TelemetryCategory.JsBridge, ExceptionGroupId, null);
        }

        /// <inheritdoc />
        public bool SendTelemetryBeforeClosing => true;

        /// <summary>Stores the JS object call.</summary>
        /// <param name="namespaceString">The namespace of the JS object.</param>
        /// <param name="method">The name of the JS object's method.</param>
        /// <param name="responseTimeInMs">The response time of the call in milliseconds.</param>
        /// <param name="exception">The exception if there's any.</param>
        public void RegisterJsObjectMethodCall(string namespaceString, string method, int responseTimeInMs, Exception? exception = null)
        {
            // The key joins namespace and method, for example "ns.m"; calls with the same pair
            // share one entry.
            string key = $"{namespaceString}.{method}";

            cachedMethodCallStatistics.Write(dict =>
            {
                if (!dict.TryGetValue(key, out MethodCallStatistics? methodCallStatistics))
                {
                    dict[key] = new MethodCallStatistics(namespaceString, method, responseTimeInMs, exception);
                }
                else
                {
                    methodCallStatistics.Update(responseTimeInMs, exception);
                }
            });

            exceptionStatisticsService.AddException(ExceptionGroupId, exception, key);
        }

        /// <summary>Returns all the js objects involved method call data aggregated while the application was running.</summary>
        /// <param name="ct">The <see cref="CancellationToken"/>.</param>
        public Task<IEnumerable<TelemetryRecord>> GetTelemetryAsync(CancellationToken ct)
        {
            // ToList runs the projection immediately, before the task is returned.
            var results = GetTelemetryRecords(GetAndClearStatistics()).ToList();

            return Task.FromResult<IEnumerable<TelemetryRecord>>(results);
        }

        #region Private

        private List<MethodCallStatistics> GetAndClearStatistics()
        {
            // The RW guard prevents the race condition between Add and the retrieval.
            return cachedMethodCallStatistics.Write(dict =>
            {
                List<MethodCallStatistics> stats = dict.Values.ToList();
                dict.Clear();
                return stats;
            });
        }

        private static IEnumerable<TelemetryRecord> GetTelemetryRecords(IEnumerable<MethodCallStatistics> stats)
        {
            return stats.Select(s => new TelemetryRecord
            {
                Category = TelemetryCategory.JsBridge,
                Label = nameof(MethodCallStatistics),
                Properties = s.GetAsTelemetryProperty()
            });
        }

        #endregion
    }
}
