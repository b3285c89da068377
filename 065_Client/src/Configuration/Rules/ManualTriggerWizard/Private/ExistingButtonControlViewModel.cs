/*
 * Wizard page where the user picks an existing button and chooses whether the rule fires on toggle
 * or on untoggle. The two trigger flags work as a radio pair: setting one to true clears the
 * other. The page marks itself skipped whenever the wizard state's UseExisting is false. Otherwise
 * it loads the button list and trigger choice from the state on entry. When leaving forward, it
 * copies the selected button's fields and the trigger choice back into the state.
 * CanNavigateToNext requires a selection, which the null-forgiving access in AppendToWizardData
 * depends on.
 */
#nullable enable

using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Configuration.Application.Settings;
using Client.Configuration.Rules.ButtonHandling;
using Client.Properties;
using static Telvonex.Core.Contracts.Parameter;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    internal class ExistingButtonControlViewModel : WizardPageViewModelBase<ManualTriggerWizardState>
    {
        public bool TriggerOnToggle
        {
            get => Property(() => TriggerOnToggle);

            set
            {
                Property(() => TriggerOnToggle, value);

                // Only a true value clears the partner flag; setting false leaves the partner as
                // it is, so both flags can be false.
                if (value)
                {
                    Log.Info("ControlEvent - User selected: trigger on toggle");
                    TriggerOnUntoggle = false;
                }
            }
        }

        public bool TriggerOnUntoggle
        {
            get => Property(() => TriggerOnUntoggle);

            set
            {
                Property(() => TriggerOnUntoggle, value);

                if (value)
                {
                    Log.Info("ControlEvent - User selected: trigger on untoggle.");
                    TriggerOnToggle = false;
                }
            }
        }

        public string TriggerOnToggleText
        {
            get
            {
                // For a toggle button, the selected button's label is formatted into the resource
                // text; IsToggleButton being true guarantees SelectedButton is not null here.
                return IsToggleButton 
                    ? string.Format(CultureInfo.InvariantCulture, Resources.ManualTriggerWizard_TriggerOnToggle, SelectedButton.Label)
                    : Resources.ManualTriggerWizard_TriggerOnToggle_Disabled;
            }
        }

        public string TriggerOnUntoggleText
        {
            get
            {
                return IsToggleButton
                    ? string.Format(CultureInfo.InvariantCulture, Resources.ManualTriggerWizard_TriggerOnUnToggle, SelectedButton.UntoggleLabel)
                    : Resources.ManualTriggerWizard_TriggerOnUnToggle_Disabled;
            }
        }

        public bool IsToggleButton => SelectedButton != null && SelectedButton.IsToggleButton;

        public  IEnumerable<ButtonConfiguration> Buttons { get; set; }

        public ButtonConfiguration? SelectedButton
        {
            get => Property(() => SelectedButton);
            set
            {
                // IsToggleButton and both texts are computed from SelectedButton, so bindings are
                // notified that they changed.
                Property(() => SelectedButton, value);
                OnPropertiesChanged(() => IsToggleButton);
                OnPropertiesChanged(() => TriggerOnToggleText);
                OnPropertiesChanged(() => TriggerOnUntoggleText);
            }
        }

        public static double ButtonLabelColumnWidth => Application.Settings.DialogConfiguration.DefaultColumnWidths.ButtonLabel;

        public override string Title => Resources.ManualTriggerWizard_UseExistingButton;

        public override string TelemetryName => UserInteractionTelemetryResources.ExistingButtonControl;

        /// <summary>
        /// Navigating to the next page requires a selected button.
        /// </summary>
        public override bool CanNavigateToNext => SelectedButton != null;


        ///<inheritdoc/>
        public override Task ApplyWizardDataToPageAsync(ManualTriggerWizardState wizardState, WizardDirection direction)
        {
            RequiresNotNull(wizardState);
            Log.Info("ControlEvent - Opening ExistingButton page. From direction: {0}", direction);

            // If we are not using this page, we should always be able to skip away from it.
            if (!wizardState.UseExisting)
            {
                // Re-evaluated on every entry, so the page is shown again if UseExisting later
                // becomes true.
                IsSkipped = true;
                return TaskBuilder.FromIsCompleted();
            }

            // We are using this page.
            IsSkipped = false;

            // Replaces the list but leaves SelectedButton as it was.
            Buttons = wizardState.ButtonConfigurations;

            // The order gives exactly one true flag. If the state has TriggerOnUntoggle true,
            // toggle is set false and then untoggle true. If false, toggle is set true (clearing
            // untoggle) and then untoggle false.
            TriggerOnToggle = !wizardState.TriggerOnUntoggle;
            TriggerOnUntoggle = wizardState.TriggerOnUntoggle;
            return TaskBuilder.FromIsCompleted();
        }

        ///<inheritdoc/>
        public override void AppendToWizardData(ManualTriggerWizardState wizardState, WizardDirection direction)
        {
            RequiresNotNull(wizardState);
            Log.Info("ControlEvent - Leaving ExistingButton page. In direction: {0}", direction);

            if (!wizardState.UseExisting) 
                return;

            // Going backward writes nothing, so the state keeps the values from the last forward
            // pass.
            if (direction == WizardDirection.Forward)
            {
                // SelectedButton is non-null here because CanNavigateToNext blocks forward
                // navigation without a selection.
                wizardState.ButtonId = SelectedButton!.Id;
                wizardState.ButtonVersion = SelectedButton.Version;

                wizardState.ButtonState = SelectedButton.ButtonState;
                wizardState.IsToggleButton = SelectedButton.IsToggleButton;
                wizardState.Label = SelectedButton.Label;
                wizardState.ToolTip = SelectedButton.ToolTip;
                wizardState.UntoggleLabel = SelectedButton.UntoggleLabel;

                // Only the untoggle flag is stored; the toggle choice is derived elsewhere as its
                // negation.
                wizardState.TriggerOnUntoggle = TriggerOnUntoggle;
            }
        }

        public ExistingButtonControlViewModel ()
        {
            // Starts with an empty list so bindings see a non-null collection before the page is
            // first entered.
            Buttons = new List<ButtonConfiguration>();
        }


    }
}
