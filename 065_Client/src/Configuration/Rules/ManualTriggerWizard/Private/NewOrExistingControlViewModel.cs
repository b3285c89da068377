/*
 * First wizard page, where the user chooses between creating a new button and reusing an existing
 * one. The two flags act as a radio pair: setting one to true clears the other. They are loaded
 * from the state's UseExisting on entry and written back on leaving, in either direction.
 */
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Configuration.Rules.ButtonHandling;
using Client.Properties;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    internal class NewOrExistingControlViewModel : WizardPageViewModelBase<ManualTriggerWizardState>
    {
        public bool IsCreateNewChecked
        {
            get => Property(() => IsCreateNewChecked);
            set
            {
                Property(() => IsCreateNewChecked, value);

                if (value)
                {
                    Log.Info("ControlEvent - User selected create new button.");
                    IsUseExistingChecked = false;
                }
            }
        }

        public bool IsUseExistingChecked
        {
            get => Property(() => IsUseExistingChecked);
            set
            {
                Property(() => IsUseExistingChecked, value);

                if (value)
                {
                    Log.Info("ControlEvent - User selected use existing button.");
                    IsCreateNewChecked = false;
                }
            }
        }

        public override string Title => Resources.ManualTriggerWizard_NewOrExisting;

        public override string TelemetryName => UserInteractionTelemetryResources.NewOrExistingButton;

        /// <summary>
        /// Always allows moving forward; no validation is done here.
        /// </summary>
        public override Task<bool> OnNavigatingToNextAsync(ManualTriggerWizardState wizardState)
        {
            return Task.FromResult(true);
        }

        public override Task ApplyWizardDataToPageAsync(ManualTriggerWizardState wizardState, WizardDirection direction)
        {
            Log.Info("ControlEvent - Opening NewOrExisting page. From direction: {0}", direction);

            // Create is set first, then use-existing, so exactly one flag ends up true.
            IsCreateNewChecked = !wizardState.UseExisting;
            IsUseExistingChecked = wizardState.UseExisting;

            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(ManualTriggerWizardState wizardState, WizardDirection direction)
        {
            Log.Info("ControlEvent - Leaving NewOrExisting page. In direction: {0}", direction);
            // Only the use-existing flag is stored, so if both flags are false, UseExisting
            // becomes false.
            wizardState.UseExisting = IsUseExistingChecked;
        }
    }
}
