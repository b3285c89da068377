/*
 * Wizard page view model where the user enters a device password and then repeats it. The
 * constructor registers the validation rules; the password rule is registered together with
 * isChanged, and the confirm rule reads the current Password through a lambda. Each setter raises
 * change notification for the other field, so the two fields are revalidated together. Next is
 * enabled only when validation passes and the password has been written at least once. On leaving
 * the page, the password is copied into the shared wizard state.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using JetBrains.Annotations;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    internal class SetPasswordControlViewModel : WizardPageViewModelBase<SetupWizardState>, ISetPasswordControlViewModel
    {
        /// <summary>
        /// Set by the first write to Password and never reset. It keeps Next disabled and is passed
        /// to the password rule's registration until the user has typed.
        /// </summary>
        private bool isChanged;

        public SetPasswordControlViewModel()
        {
            RegisterValidators(() => Password,
                               () => isChanged,
                               new DevicePasswordValidationRule {ErrorMessage = Resources.ValidationRuleMessage_EnterDevicePassword});
            RegisterValidators(() => ConfirmPassword, new ConfirmPasswordValidationRule(() => Password));
        }

        public override string Title
        {
            get { return Resources.SetupWizard_SetMasterPassword; }
        }

        public string Password
        {
            get { return Property(() => Password); }
            set
            {
                isChanged = true;
                Property(() => Password, value);
                // A new password can break a confirmation that matched before, so ConfirmPassword
                // is notified and rechecked.
                OnPropertiesChanged(() => ConfirmPassword);
            }
        }

        public string ConfirmPassword
        {
            get { return Property(() => ConfirmPassword); }
            set
            {
                Property(() => ConfirmPassword, value);
                // The reverse case: a changed confirmation can make the pair match or stop
                // matching, so Password is notified as well.
                OnPropertiesChanged(() => Password);
            }
        }

        public override bool CanNavigateToNext
        {
            // Both parts are needed. On a freshly opened page isChanged is false, so Next stays
            // disabled whatever Validate returns.
            get { return Validate() && isChanged; }
        }

        public override Task ApplyWizardDataToPageAsync(SetupWizardState wizardState, WizardDirection direction)
        {
            Log.Info(@"ControlEvent - Opening SetMasterPassword page. From direction: {0}", direction);

            // Nothing from the wizard state is loaded into the page, so an already completed task
            // is returned.
            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(SetupWizardState wizardState, WizardDirection direction)
        {
            Log.Info(@"ControlEvent - Leaving SetMasterPassword page. In direction: {0}", direction);

            // The password is copied in every direction, including Back, so the state holds the
            // latest entry.
            wizardState.Password = Password;
        }
    }
}
