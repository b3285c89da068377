/*
 * Wizard page for choosing a password that is applied to every password-protected camera and
 * device. Password is checked by a device password rule registered with isChanged as its
 * condition, and ConfirmPassword must match it exactly. The page can advance only when validation
 * passes and a password has been assigned. On forward navigation the password goes into
 * WizardState and onto each protected item.
 */
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using CA.Core.ApplicationSettings;
using Client.Common.UI.ValidationRules;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Discovery.Private.AddDevices.Wizard.Password
{
    internal class SetPasswordViewModel : WizardPageViewModelBase<WizardState>, ISetPasswordViewModel
    {
        /// <summary>
        /// Becomes true on any Password assignment, including the prefill from WizardState, and is
        /// never reset.
        /// </summary>
        private bool isChanged;
        public string Text
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public string Password
        {
            get { return Get<string>(); }
            set
            {
                isChanged = true;

                Set(value);
            }
        }

        public string ConfirmPassword
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public SetPasswordViewModel(IProductInformation productInformation)
        {
            RegisterValidators(() => Password,
                () => isChanged,
                new DevicePasswordValidationRule { ErrorMessage = Resources.ValidationRuleMessage_EnterDevicePassword });
            RegisterValidators(() => ConfirmPassword,
                new ConfirmPasswordValidationRule(() => Password));

            Text = string.Format(CultureInfo.InvariantCulture, Resources.SetPasswordControlViewModel_DescripionText, productInformation.ProductName);
        }

        public override string Title
        {
            get { return Resources.SetupWizard_SetMasterPassword; }
        }

        public override bool CanNavigateToNext
        {
            get { return Validate() && isChanged; }
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // IsPasswordProtected is nullable and only true counts, so null and false both mean
            // unprotected; the page is skipped only when no camera and no device is protected.
            if (wizardState.Cameras.All(c => c.IsPasswordProtected != true))
            {
                if (wizardState.Devices.All(d => d.IsPasswordProtected != true))
                {
                    IsSkipped = true;
                    return Task.CompletedTask;
                }
            }

            Password = wizardState.NewPassword;

            return Task.CompletedTask;
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // Writes happen only when moving forward, so going back leaves the state and the item
            // passwords unchanged.
            if (direction == WizardDirection.Forward)
            {
                wizardState.NewPassword = Password;

                foreach (var camera in wizardState.Cameras.Where(c => c.IsPasswordProtected == true))
                {
                    camera.Password = Password;
                }
                foreach (var device in wizardState.Devices.Where(d => d.IsPasswordProtected == true))
                {
                    device.Password = Password;
                }
            }
        }
    }
}
