/*
 * Backs the online licensing control. Refresh records the server and decides whether the
 * description and button show register-system or manage-licenses text. Its single command requests
 * a system management address from the server under a progress display and opens it in the
 * browser. The command does nothing while the server is ServerId.Empty, so Refresh must run first.
 */
namespace Client.Configuration.License.Status
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using CA.Core.Processes;
    using Client.Common.LicenseHandling;
    using Client.Common.Telemetering;
    using Client.Properties;

    public class OnlineLicenseControlViewModel : ViewModelBase
    {
        private readonly IClientLicenseManagementService clientLicenseManagementService;
        private readonly IProgressService progressService;
        private readonly IProcessService processService;

        private ServerId serverId;
        /// <summary>
        /// True for an unregistered NVR or upgraded system; drives the register wording.
        /// </summary>
        private bool isUnregisteredNvrOrUpgrade;

        public OnlineLicenseControlViewModel(IClientLicenseManagementService clientLicenseManagementService, IProgressService progressService, IProcessService processService)
        {
            // Created before the services are stored, which does not matter because the command
            // only runs when invoked later.
            ManageLicensesCommand = new RelayCommandAsync(this.OpenLicensePortalInBrowserAsync);
            this.clientLicenseManagementService = clientLicenseManagementService;
            this.progressService = progressService;
            this.processService = processService;
        }

        public string Description
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string ButtonText
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public ICommand ManageLicensesCommand { get; }

        public void Refresh(LicenseStatus license)
        {
            this.serverId = license.ServerId;
            this.SetIsUnregisteredNvrOrUpgradeInternal(license);
            this.SetControllerText(this.isUnregisteredNvrOrUpgrade);
        }

        /// <summary>
        /// Reapplies the text from the last Refresh when the view loads; before any Refresh the
        /// flag is false, so manage-licenses text is shown.
        /// </summary>
        public override void OnLoaded()
        {
            this.SetControllerText(this.isUnregisteredNvrOrUpgrade);
        }

        private async Task OpenLicensePortalInBrowserAsync()
        {
            if (this.serverId == ServerId.Empty)
            {
                return;
            }

            Log.Info("ControlEvent - Open license portal.");

            Log.Debug("Requesting association URL..");
            Uri systemManagementUrl = await this.GetSystemManagementUrlAsync().ConfigureAwait(true);
            // A null address ends the command without opening a browser.
            if (systemManagementUrl == null)
            {
                return;
            }

            this.OpenLicensePortalInBrowserInternal(systemManagementUrl);
        }

        private void SetControllerText(bool isUnregisteredNvr)
        {
            // The description and the button text switch together, so they always match the same
            // mode.
            if (isUnregisteredNvr)
            {
                this.Description = Resources.OnlineLicenseControlViewModel_Register_system_Description;
                this.ButtonText = Resources.OnlineLicenseControlViewModel_Register_system_Button;
            }
            else
            {
                this.Description = Resources.OnlineLicenseControlViewModel_Manage_licenses_Description;
                this.ButtonText = Resources.OnlineLicenseControlViewModel_Manage_licenses_Button;
            }
        }

        private void SetIsUnregisteredNvrOrUpgradeInternal(LicenseStatus license)
        {
            // Same rule as the offline view model: true only when the mode is Unregistered and the
            // system is an NVR or upgraded.
            this.isUnregisteredNvrOrUpgrade = license.LicenseMode == Client.Common.LicenseHandling.LicenseMode.Unregistered && (license.IsNvr || license.IsUpgraded);
        }

        private async Task<Uri> GetSystemManagementUrlAsync()
        {
            return await this.progressService.ShowProgressWithTelemetryAsync(this, async (progress, ct) =>
            {
                progress.Message = Resources.OnlineLicenseControleViewModel_RequestUrlProgressMessage;
                progress.Title = Resources.OnlineLicenseControlViewModel_OpenLicensePortal_Title;
                progress.AddErrorMessage<Exception>(Resources.OnlineLicenseControleViewModel_RequestUrlException_Message);
                // CommunicationException is logged and rethrown by the service and meets the error
                // message registered for Exception above.
                return await this.clientLicenseManagementService.RequestSystemManagementUrlAsync(this.serverId, ct);
            }, UserInteractionTelemetryResources.OpenLicensePortal).ConfigureAwait(true);
        }

        private void OpenLicensePortalInBrowserInternal(Uri systemManagementUrl)
        {
            // Hands the address to the process service to be opened.
            this.processService.TryOpen(systemManagementUrl);
        }
    }
}
