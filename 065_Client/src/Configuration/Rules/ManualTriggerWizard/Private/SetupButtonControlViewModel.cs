using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// Last wizard page: the button's label, tooltip and the cameras and maps it is placed on, edited by the same
    /// control as the edit button dialog.
    /// </summary>
    internal class SetupButtonControlViewModel : WizardPageViewModelBase<ManualTriggerWizardState>
    {
        public SetupButtonControlViewModel(IEditButtonConfigurationControlViewModel editButtonConfigurationControlViewModel)
        {
            EditButtonConfigurationControlViewModel = editButtonConfigurationControlViewModel;
            EditButtonConfigurationControlViewModel.RegisterValidators();
            NextButtonText = WizardNextButtonText.Finish;
        }

        public IEditButtonConfigurationControlViewModel EditButtonConfigurationControlViewModel { get; }

        public override string Title => Resources.ManualTriggerWizard_SetupButton;

        public override string TelemetryName => UserInteractionTelemetryResources.SetupButtonControl;

        public override Task ApplyWizardDataToPageAsync(ManualTriggerWizardState wizardState, WizardDirection direction)
        {
            Log.Info("ControlEvent - Opening SetupButton page. From direction: {0}", direction);

            EditButtonConfigurationControlViewModel.SelectedServerId = wizardState.SelectedServerId;
            EditButtonConfigurationControlViewModel.ButtonId = wizardState.ButtonId;
            EditButtonConfigurationControlViewModel.ButtonVersion = wizardState.ButtonVersion;
            EditButtonConfigurationControlViewModel.Label = wizardState.Label;
            EditButtonConfigurationControlViewModel.Tooltip = wizardState.ToolTip;
            EditButtonConfigurationControlViewModel.IsToggleButton = wizardState.IsToggleButton;
            EditButtonConfigurationControlViewModel.UntoggleLabel = wizardState.UntoggleLabel;
            EditButtonConfigurationControlViewModel.SelectedCameraBindings ??= Enumerable.Empty<int>();
            EditButtonConfigurationControlViewModel.SelectedMapBindings ??= Enumerable.Empty<int>();
            EditButtonConfigurationControlViewModel.Initialize();

            return TaskBuilder.FromIsCompleted();
        }

        public override Task<bool> OnNavigatingToNextAsync(ManualTriggerWizardState wizardState)
        {
            return Task.FromResult(EditButtonConfigurationControlViewModel.Validate());
        }

        public override void AppendToWizardData(ManualTriggerWizardState wizardState, WizardDirection direction)
        {
            Log.Info("ControlEvent - Leaving SetupButton page. In direction: {0}", direction);

            wizardState.ButtonId = EditButtonConfigurationControlViewModel.ButtonId;
            wizardState.ButtonVersion = EditButtonConfigurationControlViewModel.ButtonVersion;
            wizardState.Label = EditButtonConfigurationControlViewModel.Label;
            wizardState.ToolTip = EditButtonConfigurationControlViewModel.Tooltip;
            wizardState.IsToggleButton = EditButtonConfigurationControlViewModel.IsToggleButton;
            wizardState.UntoggleLabel = EditButtonConfigurationControlViewModel.UntoggleLabel;

            if (direction == WizardDirection.Forward)
            {
                wizardState.CameraBindings = EditButtonConfigurationControlViewModel.GetCameraBindings().ToList();
                wizardState.IsCameraBindingsUpdated = true;
                wizardState.MapBindings = EditButtonConfigurationControlViewModel.GetMapBindings().ToList();
                wizardState.IsMapBindingsUpdated = true;
            }
        }
    }
}
