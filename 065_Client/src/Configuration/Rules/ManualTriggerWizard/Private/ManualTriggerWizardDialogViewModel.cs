/*
 * Hosts the manual trigger wizard dialog: four pages in a fixed order that share one
 * ManualTriggerWizardState. InitializeWizardPages must be called first, because
 * WizardControlViewModel is set only there and most result properties read its WizardState. The
 * finish and cancel callbacks close the dialog with true or false. Afterwards, ButtonConfiguration
 * builds a configuration from the state, and the binding properties expose the state's camera and
 * map updates.
 */
using Client.Configuration.Rules.RuleHandling.Data;
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Configuration.Rules.ButtonHandling;
using Client.Properties;
using static Telvonex.Core.Contracts.Parameter;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// Represents a ViewModel associated with wizard functionality within this project.
    /// </summary>
    internal class ManualTriggerWizardDialogViewModel : DialogViewModelBase, IManualTriggerWizardDialogViewModel
    {
        private readonly IWizardControlViewModelProvider<ManualTriggerWizardState> wizardProvider;
        private readonly NewOrExistingControlViewModel newOrExistingControlViewModel;
        private readonly SelectButtonTypeControlViewModel selectButtonTypeControlViewModel;
        private readonly ExistingButtonControlViewModel existingButtonControlViewModel;
        private readonly SetupButtonControlViewModel setupButtonControlViewModel;
        private readonly ManualTriggerWizardState manualTriggerWizardState;

        public ManualTriggerWizardDialogViewModel(IWizardControlViewModelProvider<ManualTriggerWizardState> wizardProvider, NewOrExistingControlViewModel newOrExistingControlViewModel, SelectButtonTypeControlViewModel selectButtonTypeControlViewModel, ExistingButtonControlViewModel existingButtonControlViewModel, SetupButtonControlViewModel setupButtonControlViewModel, ManualTriggerWizardState manualTriggerWizardState)
        {
            this.wizardProvider = wizardProvider;
            this.newOrExistingControlViewModel = newOrExistingControlViewModel;
            this.selectButtonTypeControlViewModel = selectButtonTypeControlViewModel;
            this.existingButtonControlViewModel = existingButtonControlViewModel;
            this.setupButtonControlViewModel = setupButtonControlViewModel;
            this.manualTriggerWizardState = manualTriggerWizardState;
        }

        /// <summary>
        /// Null until InitializeWizardPages runs.
        /// </summary>
        public IWizardControlViewModel<ManualTriggerWizardState> WizardControlViewModel { get; private set; }

        public ButtonConfiguration ButtonConfiguration => GenerateButtonConfiguration();

        /// <summary>
        /// Negates the stored untoggle flag; for example, TriggerOnUntoggle false gives true.
        /// </summary>
        public bool TriggerOnToggle => !ManualTriggerWizardState.TriggerOnUntoggle;

        /// <summary>
        /// Reads the injected state object directly instead of going through
        /// WizardControlViewModel.
        /// </summary>
        public IEnumerable<ButtonCameraBindingUpdate> ButtonCameraBindingUpdates => manualTriggerWizardState.CameraBindings;

        public bool IsCameraBindingsUpdated => manualTriggerWizardState.IsCameraBindingsUpdated;

        public IEnumerable<ButtonMapBindingUpdate> ButtonMapBindingUpdates => manualTriggerWizardState.MapBindings;

        public bool IsMapBindingsUpdated => manualTriggerWizardState.IsMapBindingsUpdated;

        public ManualTriggerWizardState ManualTriggerWizardState => WizardControlViewModel.WizardState;

        public void InitializeWizardPages(IEnumerable<ButtonConfiguration> buttons, bool isMultiConfiguration)
        {
            // With multi-configuration, this page is skipped and UseExisting is forced true, so
            // the user goes straight to choosing an existing button. If the list is empty and not
            // multi-configuration, this page is also skipped and UseExisting stays false, so the
            // existing-button page skips itself as well.
            newOrExistingControlViewModel.IsSkipped = isMultiConfiguration || !buttons.Any();

            manualTriggerWizardState.ButtonConfigurations = buttons;

            manualTriggerWizardState.UseExisting = isMultiConfiguration;

            // List order sets navigation order: choice, button type, existing button, setup.
            var list = new List<IWizardPage<ManualTriggerWizardState>>()
            {
                newOrExistingControlViewModel,
                selectButtonTypeControlViewModel,
                existingButtonControlViewModel,
                setupButtonControlViewModel
            };

            WizardControlViewModel = wizardProvider.Provide(manualTriggerWizardState, list, CompleteWizard, CancelWizard);
        }

        private void CancelWizard()
        {
            Log.Info("ControlEvent - Action Button wizard cancel clicked.");
            // A false result marks the dialog as cancelled.
            DialogResultCommand.Execute(false);
        }

        private void CompleteWizard()
        {
            Log.Info("ControlEvent - Action Button wizard finish clicked.");
            // A true result tells the caller to read ButtonConfiguration and the binding updates.
            DialogResultCommand.Execute(true);
        }

        /// <summary>
        /// Builds a new instance on each access from the state's current values.
        /// </summary>
        private ButtonConfiguration GenerateButtonConfiguration()
        {
            return new ButtonConfiguration(
                ManualTriggerWizardState.ButtonId,
                ManualTriggerWizardState.SelectedServerId,
                ManualTriggerWizardState.ButtonVersion,
                ManualTriggerWizardState.Label,
                ManualTriggerWizardState.ToolTip,
                ManualTriggerWizardState.IsToggleButton,
                ManualTriggerWizardState.UntoggleLabel,
                ManualTriggerWizardState.ButtonState);
        }
    }
}
