/*
 * Wizard page that groups the parameters, action rules and additional settings pages as tabs under
 * one step, and always validates before moving on. It exposes its navigation and cancel events
 * through the IWizardPage interface by forwarding subscriptions to the inherited events.
 */
using Client.Common.UI.Wizard;
using Client.Common.Telemetering;
using Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.ActionRules;
using Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.Additional;
using Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.Parameters;
using System.Collections.Generic;
using System;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure
{
    internal class SelectTabControlViewModel : WizardTabPageViewModelBase<WizardState>, ISelectTabControlViewModel
    {
        /// <summary>
        /// The three sub-pages are passed to the tab base class in this order: parameters, action
        /// rules, additional settings.
        /// </summary>
        public SelectTabControlViewModel(
            IParametersControlViewModel parametersControlViewModel,
            IActionRulesControlViewModel actionRulesControlViewModel,
            IAdditionalSettingsControlViewModel additionalSettingsControlViewModel)
            : base(new List<IWizardPage<WizardState>>
        {
            parametersControlViewModel,
            actionRulesControlViewModel,
            additionalSettingsControlViewModel
        })
        {  
        }

        /// <summary>
        /// Stored in the base class's property store through Get and Set rather than in a backing
        /// field.
        /// </summary>
        public int TabIndex
        {
            get => Get<int>();
            set => Set(value);
        }

        public override string Title => Client.Properties.Resources.CreateConfigurationWizard_SelectConfiguration_Title;

        public override string TelemetryName => UserInteractionTelemetryResources.SelectConfigurationControl;

        /// <inheritdoc />
        public override bool ValidateWizardPageOnNext => true;

        /// <summary>
        /// These explicit interface events add and remove handlers on the inherited event of the
        /// same name, so subscribers that come through IWizardPage share one invocation list with
        /// the rest.
        /// </summary>
        event EventHandler<EventArgs> IWizardPage<WizardState>.NavigateToNext
        {
            add => NavigateToNext += value;
            remove => NavigateToNext -= value;
        }

        event EventHandler<EventArgs> IWizardPage<WizardState>.NavigateToPrevious
        {
            add => NavigateToPrevious += value;
            remove => NavigateToPrevious -= value;
        }

        event EventHandler<EventArgs> IWizardPage<WizardState>.CancelWizard
        {
            add => CancelWizard += value;
            remove => CancelWizard -= value;
        }
    }
}
