/*
 * Lets the user edit, for the selected server, how many days before a certificate expires a
 * warning is raised. The constructor copies the current value from the settings object, sets up a
 * range rule for it and fixes the dialog title once. The OK step first validates the bound view
 * and only then sends a new settings object to the remote service, passing on that call's boolean
 * result.
 */
namespace Client.Management.Certificates.GlobalSettings.Certificate
{
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    using Client.Common.UI.UIHelpers;
    using Telvonex.UI.Controls.Binding;
    using Telvonex.UI.Controls.Numeric;

    using WindowsClientApi.DeviceHandling.Certificates;

    using static Client.Properties.Resources;

    public class CertificateSettingsDialogViewModel : DialogViewModelBase
    {
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly IServerInformationService serverInformationService;
        private readonly IServerSelectionService serverSelectionService;

        public CertificateSettingsDialogViewModel(
                ICertificateManagementRemoteService certificateManagementRemoteService,
                IServerInformationService serverInformationService,
                IServerSelectionService serverSelectionService,
                CertificateSettingsDto settings)
        {
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.serverInformationService = serverInformationService;
            this.serverSelectionService = serverSelectionService;

            ExpirationWarningDays = settings.ExpirationWarningDays;
            // MinDays and MaxDays must be set before the rule below is built, because the rule
            // copies their values when it is created; if they were set afterwards it would get 0
            // for both. A value of 0 or 1001 falls outside the 1 to 1000 range this sets up.
            MinDays = 1;
            MaxDays = 1000;

            RegisterValidators(
                    () => ExpirationWarningDays,
                    new NumericRangeValidationRule
                    {
                        MinValue = MinDays,
                        MaxValue = MaxDays,
                        Message = CertificateSettings_ValidationRuleMessage_NumberOfDaysBeforeExpiration
                    });

            // The title is built once here and does not change even if the selected server changes
            // while the dialog is open. Only with more than one server is the server name put into
            // the text.
            var serverName = serverInformationService.TryGetServerInformation(serverSelectionService.SelectedServerId).Name;
            Title = serverInformationService.HasMoreThanOneServer
                ? string.Format(CertificateSettings_MultiServer_Title, serverName)
                : CertificateSettings_Title;
        }

        public string Title { get; }

        public int MinDays { get; }

        public int MaxDays { get; }

        public int ExpirationWarningDays
        {
            get => Get<int>();
            set => Set(value);
        }

        protected override async Task<bool> OnOkAsync()
        {
            // Validation and pushing bound values into the properties happen before anything is
            // sent; if either fails, the method returns false and makes no remote call.
            if (!DataBindingHelper.ValidateAndUpdate(View.Element))
            {
                return false;
            }

            // The outgoing object carries only the warning-day count, so the remote call reports
            // what the server did with that single value.
            return await this.certificateManagementRemoteService.SetCertificateSettingsAsync(
                       this,
                       this.serverSelectionService.SelectedServerId,
                       new CertificateSettingsDto(ExpirationWarningDays));
        }
    }
}
