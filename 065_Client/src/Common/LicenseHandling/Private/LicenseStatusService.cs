/*
 * Client-side license service backed by the server's license management facade. It converts
 * ServerId to the API id type and converts returned status objects into LicenseStatus through
 * Convert. Subscriptions push each converted status into the caller's results sink. Importing a
 * license state file re-reads the status and raises LicenseStateChanged with it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Remoting;
using WindowsClientApi.Common.Licensing;
using Convert = Client.Common.LicenseHandling.Private.Convert;

namespace Client.Common.LicenseHandling.Private
{
    [SingleInstance]
    public class LicenseStatusService : ILicenseStatusService
    {
        private readonly ILicenseManagementFacade licenseManagementFacade;

        public LicenseStatusService(ILicenseManagementFacade licenseManagementFacade)
        {
            this.licenseManagementFacade = licenseManagementFacade;
        }

        public event EventHandler LicenseStateChanged;

        /// <summary>
        /// Each pushed status object is converted and posted to the sink. If the sink is null, the
        /// result is dropped. CommunicationException is logged and rethrown; other exceptions
        /// propagate without logging.
        /// </summary>
        public async Task SubscribeToLicenseChangesAsync(ServerId serverId, IResults<LicenseStatus> licenseStatusResults, bool useLongPoll, CancellationToken ct)
        {
            var callback = new RemoteResults<WindowsClientApi.Common.Licensing.Dtos.LicenseStatusDto>(licenseStatus => licenseStatusResults?.Post(Convert.ToLicenseStatus(serverId, licenseStatus)));
            try
            {
                await this.licenseManagementFacade.SubscribeToLicenseChangesAsync((WindowsClientApi.Common.ServerManagement.ServerIdDto)serverId, callback, useLongPoll, ct);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Log.Warn("Failed to setup license subscription. {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// The result may be null when the facade returns no status, because Convert maps null to
        /// null.
        /// </summary>
        public async Task<LicenseStatus> GetLicenseStatusAsync(ServerId serverId, CancellationToken ct)
        {
            WindowsClientApi.Common.Licensing.Dtos.LicenseStatusDto licenseStatus = await this.licenseManagementFacade.GetLicenseStatusAsync((WindowsClientApi.Common.ServerManagement.ServerIdDto)serverId, ct);

            return Convert.ToLicenseStatus(serverId, licenseStatus);
        }

        /// <summary>
        /// The event fires only after both the import and the follow-up status read succeed. If
        /// either throws, no event is raised.
        /// </summary>
        public async Task ImportLicenseStateAsync(ServerId serverId, string licenseStateFileContents, CancellationToken ct)
        {
            await this.licenseManagementFacade.ImportLicenseStateAsync(
                (WindowsClientApi.Common.ServerManagement.ServerIdDto)serverId,
                licenseStateFileContents,
                ct);

            var licenseStatus = await this.GetLicenseStatusAsync(serverId, ct);
            this.OnOfflineLicenseStateChanged(new LicenseStatusEventArgs(licenseStatus));
        }

        protected virtual void OnOfflineLicenseStateChanged(LicenseStatusEventArgs e)
        {
            this.RaiseEvent(this.LicenseStateChanged, e);
        }

        /// <summary>
        /// The handler is passed in as a value, so a null handler means no subscribers and nothing
        /// is invoked.
        /// </summary>
        private void RaiseEvent<T>(EventHandler handler, T e)
            where T : EventArgs
        {
            handler?.Invoke(this, e);
        }
    }
}
