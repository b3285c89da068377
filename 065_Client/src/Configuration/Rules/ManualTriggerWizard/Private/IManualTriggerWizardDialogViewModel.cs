using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Configuration.Rules.ButtonHandling;
using Client.Configuration.Rules.RuleHandling.Data;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// The action button wizard: create a new button or pick an existing one, and bind it to cameras and maps.
    /// </summary>
    internal interface IManualTriggerWizardDialogViewModel : IDialogViewModelBase
    {
        IWizardControlViewModel<ManualTriggerWizardState> WizardControlViewModel { get; }

        ButtonConfiguration ButtonConfiguration { get; }

        bool TriggerOnToggle { get; }

        IEnumerable<ButtonCameraBindingUpdate> ButtonCameraBindingUpdates { get; }

        bool IsCameraBindingsUpdated { get; }

        IEnumerable<ButtonMapBindingUpdate> ButtonMapBindingUpdates { get; }

        bool IsMapBindingsUpdated { get; }

        ManualTriggerWizardState ManualTriggerWizardState { get; }

        void InitializeWizardPages(IEnumerable<ButtonConfiguration> buttons, bool isMultiConfiguration);
    }
}
