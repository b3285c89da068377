/*
 * Drives the wizard page where the user picks which device parameters to copy, passing all list
 * state to an injected parameter-list view model. Update fills that list and marks the page
 * skipped when no parameter has a value, while moving forward reloads the list from the wizard
 * state's parameter definitions. On leaving, the checked parameters are written as a dictionary
 * from full name to value, and validation checks each checked parameter that has a source value.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Parameters
{
	#region Using directives

	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	using Telvonex.Core.Threading;

	using Client.Common.Telemetering;
	using Client.Common.UI.Wizard;
	using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
	using Client.Properties;

	#endregion

    internal class ParametersControlViewModel : WizardPageViewModelBase<WizardState>, IParametersControlViewModel
    {
        private readonly IParameterListControlViewModel parameterListControlViewModel;

		public ParametersControlViewModel(IParameterListControlViewModel parameterListControlViewModel)
		{
			this.parameterListControlViewModel = parameterListControlViewModel;
		}

		#region Properties

		public override string Title => Resources.SelectConfiguration_SelectParameters_Title;

        public override string TelemetryName => UserInteractionTelemetryResources.ParametersControl;

		public IParameterListControlViewModel ParameterListControlViewModel => this.parameterListControlViewModel;

		public override bool CanNavigateToNext => this.parameterListControlViewModel.Parameters.Any(element => element.IsChecked);

        public bool HasChanges => this.parameterListControlViewModel.HasChanges;

		#endregion
		
		#region Public methods

		public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // Only forward navigation replaces the list, so going back keeps the user's checkbox
            // choices.
            if (direction == WizardDirection.Forward)
            {
                    this.parameterListControlViewModel.Parameters = wizardState.ParameterDefinitions;
            }

			return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // ToDictionary throws if two checked parameters share the same FullName.
            wizardState.SelectedParameters = this.parameterListControlViewModel.Parameters.Where(item => item.IsChecked).ToDictionary(
                        p => p.FullName,
                        p => p.StringValue);
        }

		public void Update(IDictionary<string, string> parameterValues, bool isChecked, bool isShowAllParametersEnabled)
		{
			this.parameterListControlViewModel.Update(parameterValues, isChecked, isShowAllParametersEnabled);
			// Recomputed on every Update, so a later configuration that has parameter values makes
			// the page visible again.
			IsSkipped = !this.parameterListControlViewModel.HasParametersWithValues;
        }
		#endregion

        protected override bool OnValidate()
        {
            bool success = true;

            foreach (var parameter in this.parameterListControlViewModel.Parameters.Where(element => element.IsChecked && element.SourceHasValue))
            {
                // Every matching parameter is validated, but only the first failure is scrolled
                // into view, because the success check stops later failures from moving the scroll
                // target.
                if (!parameter.Validate() && success)
                {
                    this.parameterListControlViewModel.ScrollIntoView = parameter;
                    success = false;
                }
            }

            return success;
        }
    }
}
