using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// Wizard page choosing a regular or a toggle button for a new button; skipped when an existing button is used.
    /// </summary>
    internal class SelectButtonTypeControlViewModel : WizardPageViewModelBase<ManualTriggerWizardState>
    {
        public bool IsRegularButtonChecked
        {
            get => Property(() => IsRegularButtonChecked);
            set
            {
                Property(() => IsRegularButtonChecked, value);

                if (value)
                {
                    Log.Info("ControlEvent - User selected regular button.");
                    IsToggleButtonChecked = false;
                }
            }
        }

        public bool IsToggleButtonChecked
        {
            get => Property(() => IsToggleButtonChecked);
            set
            {
                Property(() => IsToggleButtonChecked, value);

                if (value)
                {
                    Log.Info("ControlEvent - User selected toggle button.");
                    IsRegularButtonChecked = false;
                }
            }
        }

        public override string Title => Resources.ManualTriggerWizard_SelectButtonType;

        public override string TelemetryName => UserInteractionTelemetryResources.SelectButtonTypeControl;

        public override Task ApplyWizardDataToPageAsync(ManualTriggerWizardState wizardState, WizardDirection direction)
        {
            Log.Info("ControlEvent - Opening SelectButtonType page. From direction: {0}", direction);

            // Only a new button gets a type here; an existing button keeps its own.
            IsSkipped = wizardState.UseExisting;

            IsRegularButtonChecked = !wizardState.IsToggleButton;
            IsToggleButtonChecked = wizardState.IsToggleButton;

            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(ManualTriggerWizardState wizardState, WizardDirection direction)
        {
            Log.Info("ControlEvent - Leaving SelectButtonType page. In direction: {0}", direction);

            if (wizardState.UseExisting)
            {
                return;
            }

            wizardState.IsToggleButton = IsToggleButtonChecked;
        }
    }
}
