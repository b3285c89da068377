/*
 * Shows the final summary of the wizard's choices and labels the next button Finish. Each time
 * wizard state is applied, it copies the selected parameters, action rules, stream profiles and
 * VMD entries into a summary table view model. It writes nothing back to the state.
 */
using Client.Common.UI.Wizard;
using Client.Management.DeviceConfiguration.Private.UI.SummaryTable;
using Client.Properties;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Summary
{
	internal class SummaryControlViewModel : WizardPageViewModelBase<WizardState>, ISummaryControlViewModel
	{
		private readonly ISummaryTableControlViewModel summaryTableControlViewModel;

		public SummaryControlViewModel(Func<bool, ISummaryTableControlViewModel> summaryTableControlViewModelProvider)
		{
			// The table view model is created once through the factory and exposed for binding.
			summaryTableControlViewModel = summaryTableControlViewModelProvider(false);
			NextButtonText = WizardNextButtonText.Finish;
		}

		public ISummaryTableControlViewModel SummaryTableControlViewModel => summaryTableControlViewModel;

		public override string Title => Resources.DeviceConfigurationWizard_Summary_Title;

		public override string TelemetryName => Client.Common.Telemetering.UserInteractionTelemetryResources.SummaryControl;

		public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
		{
			Parameter.RequiresNotNull(wizardState);

			// Each parameter key/value pair becomes a ParameterViewModel. Every list is rebuilt on
			// each call regardless of direction, so the summary always reflects the current
			// selections.
			summaryTableControlViewModel.Parameters = wizardState.SelectedParameters.Select(parameter => new ParameterViewModel(parameter.Key, parameter.Value)).ToList();
			summaryTableControlViewModel.ActionRuleNames = wizardState.SelectedActionRules.Select(actionRule => actionRule.Name).ToList();
			summaryTableControlViewModel.RemoveExistingActionRules = wizardState.RemoveExistingActionRules;
			summaryTableControlViewModel.IsStreamProfilesChecked = wizardState.IsConfiguringStreamProfiles;
			summaryTableControlViewModel.StreamProfileNames = wizardState.SelectedStreamProfiles.Select(streamProfile => streamProfile.Name).ToList();
			summaryTableControlViewModel.IsVmdWindowsChecked = wizardState.IsConfiguringVmdWindows;
			// VMD1 window names and ACAP VMD configuration names are shown as one list, with the
			// VMD1 names first.
			IReadOnlyList<string> vmd1WindowNames = Vmd1WindowConverter.GetWindowNames(wizardState.SelectedVmd1Windows);
			IReadOnlyList<string> acapVmdConfigNames = AcapVmdConfigConverter.GetAcapVmdNames(wizardState.SelectedAcapVmdConfigurations);
			summaryTableControlViewModel.VmdWindowNames = vmd1WindowNames.Concat(acapVmdConfigNames).ToList();

			// All work here is synchronous, so an already completed task is returned.
			return TaskBuilder.FromIsCompleted();
		}

		/// <summary>
		/// Left empty because the summary only displays state and adds no data on leaving.
		/// </summary>
		public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
		{
		}
	}
}
