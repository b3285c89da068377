namespace Client.Configuration.Server.License.UI
{
    using System;
    using System.Windows;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Client.Configuration.Server.License.Data;
    using WindowsClientApi.Video.Licensing;

    /// <summary>
    /// Turns a grace licence into a licensed one with the access code the user got for its key:
    /// opened right after a grace licence was added (start) or when a grace licence ran out (end).
    /// The server decides; the dialog closes with true only when it accepted the code.
    /// </summary>
    public partial class GraceDialog : Window
    {
        private readonly ServerId serverId;
        private readonly ILicenseManagement licenseManagement;

        public GraceDialog(ServerId serverId)
        {
            this.serverId = serverId;
            this.licenseManagement = ServiceLocator.Get<ILicenseManagement>();
            this.InitializeComponent();
        }

        public KeyLicenseDO License { get; set; }

        public LicenseStatusDO LicenseStatus { get; set; }

        public string ServerName { get; set; }

        /// <summary>
        /// The grace licence was just added: the code may be entered now or later.
        /// </summary>
        public void UseAsStartDialog()
        {
            this.Title = Properties.Resources.License_Grace;
            this.TextBlockMessage.Text = Properties.Resources.License_GraceExpiresSoon;
        }

        /// <summary>
        /// The grace period of the licence is over.
        /// </summary>
        public void UseAsEndDialog()
        {
            this.Title = Properties.Resources.License_Grace;
            this.TextBlockMessage.Text = Properties.Resources.License_GraceHasExpired;
        }

        private async void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            var outcome = await this.licenseManagement.ConvertGraceToLicensedAsync(this, this.serverId, this.License.LicenseKey, this.TextBoxAccessCode.Text.Trim());
            switch (outcome)
            {
                case KeyLicenseOperationOutcomeDto.Success:
                    LicenseHandler.MessageBoxLicenseRegistration(this, Properties.Resources.License_ConvertSuccess);
                    this.DialogResult = true;
                    break;
                case KeyLicenseOperationOutcomeDto.UserCancelled:
                    break;
                case KeyLicenseOperationOutcomeDto.InvalidLicenseError:
                    LicenseHandler.MessageBoxLicenseRegistration(this, Properties.Resources.License_ConvertFailed + Environment.NewLine + Properties.Resources.License_ConvertInvalidLicenseCodeError);
                    Log.Warn("Convert grace license - Invalid license code");
                    break;
                default:
                    LicenseHandler.MessageBoxLicenseRegistration(this, Properties.Resources.License_ConvertFailed + Environment.NewLine + Properties.Resources.License_ConvertUnknownError);
                    Log.Warn("Convert grace license - " + outcome);
                    break;
            }
        }
    }
}
