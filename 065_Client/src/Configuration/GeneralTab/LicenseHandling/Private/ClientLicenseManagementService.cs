/*
 * Wraps the license management facade for one server at a time and logs WCF communication
 * failures. The URL requests log the failure and rethrow it. The two reachability checks turn
 * failures into false. The client check asks the facade for a ping URL and then sends its own HTTP
 * GET with a fixed timeout; only 200 OK counts as reachable.
 */
using Client.Configuration.License;
namespace Client.Configuration.GeneralTab.LicenseHandling.Private
{
    using System;
    using System.Net.Http;
    using System.Security;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    using WindowsClientApi.Common.Licensing;

    [SingleInstance]
    internal class ClientLicenseManagementService : IClientLicenseManagementService
    {
        private readonly ILicenseManagementFacade licenseManagementFacade;
        /// <summary>
        /// Used as the HttpClient timeout for each ping; a response slower than seven seconds does
        /// not count as success.
        /// </summary>
        private static readonly TimeSpan PingTimeout = TimeSpan.FromSeconds(7);

        public ClientLicenseManagementService(ILicenseManagementFacade licenseManagementFacade)
        {
            this.licenseManagementFacade = licenseManagementFacade;
        }

        public async Task<Uri> RequestSystemManagementUrlAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                // The await is inside the try, so a CommunicationException from the asynchronous
                // call is caught here. The bare throw rethrows the original exception.
                return await this.licenseManagementFacade.RequestSystemManagementUrlAsync(serverId, ct);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                Log.Warn("Exception occurred when requesting license management URL: {0}", e.Message);
                throw;
            }
        }

        public async Task<bool> CanClientContactLicenseSystemAsync(ServerId serverId, CancellationToken ct)
        {
            Uri licensePortalPingUrl;
            try
            {
                // If the facade cannot supply the ping URL, the method returns false without
                // sending an HTTP request. Only CommunicationException is caught here; other
                // exceptions reach the caller.
                licensePortalPingUrl = await this.licenseManagementFacade.GetPingUrlAsync(serverId, ct);

                Log.Debug("Pinging: {0}", licensePortalPingUrl.ToString());
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                Log.Warn("Error when requesting ping URL: {0}", e.Message);
                return false;
            }

            try
            {
                // A new HttpClient is created for each check and disposed afterwards.
                using (var client = new HttpClient())
                {
                    Log.Debug("Starting ping");

                    client.Timeout = PingTimeout;
                    // The caller's token cancels the request as well as the timeout.
                    var response = await client.GetAsync(licensePortalPingUrl, ct);

                    // Any status other than 200 gives false, including other 2xx codes such as
                    // 204.
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:
                            Log.Debug("Ping successful");
                            return true;
                        default:
                            Log.Debug("Failed to contact license server. Status code {0}", response.StatusCode);
                            return false;
                    }
                }
            }
            catch (System.Net.Http.HttpRequestException e)
            {
                Log.Info("Failed to ping License Portal. Client is considered offline: {0}", e);
                return false;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Exception occured when trying to ping License Portal.Client is considered offline: {0}", e);
                return false;
            }
        }

        public async Task<bool> CanServerContactLicenseSystemAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                // The server runs the check itself. A communication failure also gives false, so
                // the caller cannot tell "server cannot reach the portal" from "could not ask the
                // server".
                return await this.licenseManagementFacade.CanServerContactLicenseSystemAsync(
                           serverId,
                           ct);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                Log.Warn(
                    "Exception occurred when trying to check if server can contact the License Portal: {0}",
                    e.Message);
                return false;
            }
        }

        public async Task<Uri> GetLicensePortalUrlAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                return await this.licenseManagementFacade.GetLicensePortalUrlAsync(serverId, ct);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                Log.Warn(
                    "Exception occurred when trying to get the URL to the License Portal: {0}",
                    e.Message);
                // Unlike the boolean checks, a URL cannot be defaulted, so the exception is
                // rethrown.
                throw;
            }
        }
    }
}
