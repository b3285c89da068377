/*
 * Wizard page that collects one password, with a confirmation, for the chosen
 * TelvonexCameraRecorderCloudSummerNx devices. On entering the page, it marks itself skipped when
 * no such device is in the wizard state. On leaving, it writes the password to each matching
 * device's AcrEncryptionPassword. The constructor registers validators for both fields.
 */
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.Logging;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Dialogs.Credentials;
using Client.Common.UI.ValidationRules;
using Client.Common.UI.Wizard;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.AcrEncryption
{
    internal class AcrEncryptionViewModel : WizardPageViewModelBase<WizardState>, IAcrEncryptionViewModel
    {
        #region Constructor
        public AcrEncryptionViewModel()
        {
            ConfigureValidators();
        } 
        #endregion

        #region Properties

        public override string Title => Resources.AcrEncryptionViewModel_Title;

        public override string TelemetryName => UserInteractionTelemetryResources.ArcEncryption;

        public string Password { get => Get<string>(); set => Set(value); }
        
        public string ConfirmPassword { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// Next stays disabled until the password is non-blank and the confirmation matches it
        /// exactly, with an ordinal comparison. For example, "abc" and "abc " block navigation.
        /// </summary>
        public override bool CanNavigateToNext =>
            string.IsNullOrWhiteSpace(Password) == false &&
            Password == ConfirmPassword; 

        #endregion

        #region Methods

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // All returns true for an empty device list, so the page is also skipped when no
            // devices were chosen. This method only sets IsSkipped and never clears it.
            if (wizardState.Devices.All(device => device.Device.ProductType != ProductType.TelvonexCameraRecorderCloudSummerNx))
                IsSkipped = true;

            return Task.CompletedTask;
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            foreach (var device in wizardState.Devices.Where(device => device.Device.ProductType == ProductType.TelvonexCameraRecorderCloudSummerNx))
                device.AcrEncryptionPassword = Password;
        }

        private void ConfigureValidators()
        {
            RegisterValidators(() => Password, new IValidationRule[]
            {
                new DevicePasswordValidationRule { ErrorMessage = Resources.ValidationRuleMessage_EnterDevicePassword }
            });

            RegisterValidators(() => ConfirmPassword, new IValidationRule[]
            {
                new PasswordConfirmationValidator(() => Password)
            });
        }

        #endregion
    }
}
