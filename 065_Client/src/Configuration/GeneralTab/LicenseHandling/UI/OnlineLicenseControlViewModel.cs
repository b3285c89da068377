/*
 * Backs the online licensing panel for one server. One command asks the license management service
 * for a system management link under a progress dialog and opens that link in the browser. The
 * IsUnregisteredNvrOrUpgrade flag picks the register or the manage set of Header, Description and
 * ButtonText, both when the flag is set and again in OnLoaded.
 */
using Client.Configuration.License;
namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Properties;

    public class OnlineLicenseControlViewModel : ViewModelBase
    {
        private readonly IClientLicenseManagementService clientLicenseManagementService;
        private readonly ServerId serverId;
        private readonly IProgressService progressService;

        public OnlineLicenseControlViewModel(
            ServerId serverId,
            bool isUnregisteredNvrOrUpgrade,
            IClientLicenseManagementService clientLicenseManagementService,
            IProgressService progressService)
        {
            // Set first, through the property, so the three texts are filled before the fields;
            // SetControllerText uses only resource strings, so the services that are not yet
            // assigned are not needed.
            this.IsUnregisteredNvrOrUpgrade = isUnregisteredNvrOrUpgrade;
            this.ManageLicensesCommand = new RelayCommandAsync(this.OpenLicensePortalInBrowserAsync);
            this.clientLicenseManagementService = clientLicenseManagementService;
            this.progressService = progressService;
            this.serverId = serverId;
        }

        public bool IsUnregisteredNvrOrUpgrade
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                // The texts change before the flag itself is stored.
                this.SetControllerText(value);
                this.Set(value);
            }
        }

        public string Header
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string Description
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public string ButtonText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public ICommand ManageLicensesCommand
        {
            get;
            private set;
        }

        public override void OnLoaded()
        {
            // Reapplies the texts for the current flag each time the view loads.
            this.SetControllerText(this.IsUnregisteredNvrOrUpgrade);
        }

        /// <summary>
        /// Unlike the offline panel, there is no fallback address here: without a link from the
        /// service, nothing is opened.
        /// </summary>
        private async Task OpenLicensePortalInBrowserAsync()
        {
            Log.Info("ControlEvent - Open license portal.");

            Log.Debug("Requesting association URL..");
            Uri systemManagementUrl = await this.progressService.ShowProgressAsync(
                                          this,
                                                   async (progress, ct) =>
                                                {
                                                    progress.Message = Resources.OnlineLicenseControleViewModel_RequestUrlProgressMessage;
                                                    progress.Title = Resources.OnlineLicenseControlViewModel_OpenLicensePortal_Title;
                                                    progress.AddErrorMessage<Exception>(
                                                        Resources.OnlineLicenseControleViewModel_RequestUrlException_Message);

                                                    // The progress cancellation token goes to the
                                                    // service, so cancelling the dialog can stop the
                                                    // request.
                                                    return await this.clientLicenseManagementService.RequestSystemManagementUrlAsync(this.serverId, ct);
                                                });

            // A null link ends the command without starting a browser and without a log entry.
            if (systemManagementUrl == null)
            {
                return;
            }

            // Process.Start runs on a pool thread; the three caught exception types are only
            // logged, and any other type leaves the method.
            try
            {
                await Task.Run(() => Process.Start(systemManagementUrl.AbsoluteUri));
            }
            catch (Win32Exception e)
            {
                Log.Warn("Could not open system page in license portal in external browser: {0}", e);
            }
            catch (ObjectDisposedException e)
            {
                Log.Warn("Could not open system page in license portal in external browser: {0}", e);
            }
            catch (FileNotFoundException e)
            {
                Log.Warn("Could not open system page in license portal in external browser: {0}", e);
            }
        }

        /// <summary>
        /// Sets all three texts from one of two resource groups, register or manage, so they never
        /// mix across cases.
        /// </summary>
        private void SetControllerText(bool isUnregisteredNvr)
        {
            if (isUnregisteredNvr)
            {
                this.Header = Resources.OnlineLicenseControlViewModel_Register_system_Header;
                this.Description = Resources.OnlineLicenseControlViewModel_Register_system_Description;
                this.ButtonText = Resources.OnlineLicenseControlViewModel_Register_system_Button;
            }
            else
            {
                this.Header = Resources.OnlineLicenseControlViewModel_Manage_licenses_Header;
                this.Description = Resources.OnlineLicenseControlViewModel_Manage_licenses_Description;
                this.ButtonText = Resources.OnlineLicenseControlViewModel_Manage_licenses_Button;
            }
        }
    }
}
