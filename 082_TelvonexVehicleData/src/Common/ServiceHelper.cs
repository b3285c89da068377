/*
 * Stops a named Windows service, and checks that the ACS API answers through the injected HTTP
 * client factory.
 */
using Telvonex.Vehicle.Data.Communication;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vehicle.Data.Common
{
    internal class ServiceHelper : IServiceHelper
    {
        private readonly ITelvonexHttpClientFactory httpClientFactory;

        public ServiceHelper(ITelvonexHttpClientFactory httpClientFactory)
        {
            this.httpClientFactory = httpClientFactory;
        }

        public void StopService(string serviceName)
        {
            using (var serviceController = new ServiceController(serviceName))
            {
                // Stop only requests the stop and returns without waiting for the Stopped state.
                serviceController.Stop();
            }
        }

        public async Task<bool> GetAcsApiVersionAsync(CancellationToken ct)
        {
            string responseBody = await httpClientFactory.GetAsync(StringConstants.GetAcsApiVersionUrl, ct);
            // True for any non-empty body; false for an empty or null one.
            return !string.IsNullOrEmpty(responseBody);
        }
    }
}
