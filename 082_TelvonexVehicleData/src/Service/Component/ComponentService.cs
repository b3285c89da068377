/*
 * Calls the platform's plugin endpoints through ITelvonexHttpClientFactory to check whether the
 * license plate component is installed and to request its uninstall.
 */
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Service.Component.Model;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vehicle.Data.Service.Component
{
    public class ComponentService : IComponentService
    {
        private readonly ITelvonexHttpClientFactory httpClientFactory;

        private readonly Microsoft.Extensions.Logging.ILogger logger;
        public ComponentService(ITelvonexHttpClientFactory httpClientFactory, Microsoft.Extensions.Logging.ILogger<ComponentService> logger)
        {
            this.httpClientFactory = httpClientFactory;
            this.logger = logger;
        }

        public async Task<bool> LicensePlateComponentIsInstalledAsync(CancellationToken ct)
        {
            var result = await httpClientFactory.GetAsync(StringConstants.GetPluginsUrl, ct);
            // A null or empty response body is treated as not installed rather than as an error.
            if (string.IsNullOrEmpty(result))
            {
                logger.LogWarning("Result was null when trying to fetch component list in method: LicensePlateComponentIsInstalledAsync");
                return false;
            }

            var componentList = JsonConvert.DeserializeObject<ComponentList>(result);
            logger.LogInformation($"Components in ACS database: {string.Join(", ", componentList.Components.Select(c => c.Id))}");

            // The id match is case-sensitive, so an id that differs only in letter case counts as
            // not installed.
            return componentList.Components.Any(p => p.Id.Equals(StringConstants.LicensePlateComponentId, StringComparison.InvariantCulture));
        }

        public async Task UninstallLicensePlateComponentAsync(CancellationToken ct)
        {
            // The request content is disposed when the method returns, after PostAsync has
            // completed.
            using var content = httpClientFactory.GetStringContentData(new UninstallComponentRequest(StringConstants.LicensePlateComponentId));
            var response = await httpClientFactory.PostAsync(StringConstants.UninstallPluginUrl, content, ct);
            // A null response still logs, with the message ending in "but returned an error", and
            // no exception is raised here.
            logger.LogInformation($"Uninstall {StringConstants.LicensePlateComponentId} request sent{response ?? " but returned an error"}.");
        }
    }
}
