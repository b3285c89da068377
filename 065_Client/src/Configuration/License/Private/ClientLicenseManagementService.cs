/*
 * Wraps the license management facade for client callers. It converts each ServerId to a
 * ServerIdDto before forwarding the request and logs any CommunicationException as a warning. The
 * two URL requests rethrow after logging, so callers decide how to recover. The connectivity check
 * turns the failure into false instead.
 */
namespace Client.Configuration.License.Private
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using WindowsClientApi.Common.Licensing;
    using WindowsClientApi.Common.LicensingNew;
    using WindowsClientApi.Common.ServerManagement;

    [SingleInstance]
    internal class ClientLicenseManagementService : IClientLicenseManagementService
    {
        private readonly ILicenseManagementFacade licenseManagementFacade;
        private readonly ILicenseFacade licenseFacade;

        public ClientLicenseManagementService(ILicenseManagementFacade licenseManagementFacade, ILicenseFacade licenseFacade)
        {
            this.licenseManagementFacade = licenseManagementFacade;
            this.licenseFacade = licenseFacade;
        }

        public async Task<Uri> RequestSystemManagementUrlAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so callers on the UI
                // thread continue there.
                return await this.licenseManagementFacade.RequestSystemManagementUrlAsync((ServerIdDto)serverId, ct).ConfigureAwait(true);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Exception occurred when requesting license management URL: {0}", e.Message);
                // Rethrown with its original stack trace. The online view model calls this inside
                // its progress wrapper, which has an error message registered for Exception.
                throw;
            }
        }

        public async Task<bool> CanServerContactLicenseSystemAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                return await this.licenseManagementFacade.CanServerContactLicenseSystemAsync((ServerIdDto)serverId, ct).ConfigureAwait(true);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Exception occurred when trying to check if server can contact the License Portal: {0}", e.Message);
                // A communication failure is reported as the server being unable to reach the
                // license system rather than as an error.
                return false;
            }
        }

        public async Task<Uri> GetLicensePortalUrlAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                return await this.licenseManagementFacade.GetLicensePortalUrlAsync((ServerIdDto)serverId, ct).ConfigureAwait(true);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Exception occurred when trying to get the URL to the License Portal: {0}", e.Message);
                // OfflineLicenseControlViewModel.OpenLicensePortalAsync catches this rethrown
                // exception and opens a fixed fallback address instead.
                throw;
            }
        }
    }
}
