/*
 * Drives the wizard page where the user picks which action rules of a source configuration to
 * copy. Update loads a configuration into a rule-list view model, resets its selection state and
 * picks an information message, and from then on that list view model holds all checkbox state.
 * AppendToWizardData later reads the list back, writing the checked rules, the remove-existing
 * flag and the schedules into the wizard state. Next is enabled only when at least one rule is
 * checked or removal of existing rules is requested.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.ActionRules
{
	#region Using directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	using Telvonex.Core.Threading;

	using Client.Common.Telemetering;
	using Client.Common.UI.Wizard;
	using Client.Management.DeviceConfiguration.Private.UI.ActionRulesList;
	using Client.Properties;

	using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;

	#endregion

    internal class ActionRulesControlViewModel : WizardPageViewModelBase<WizardState>, IActionRulesControlViewModel
    {
		#region Fields
		private readonly IActionRuleListControlViewModel actionRuleListControlViewModel;

		private IList<ScheduleDto> schedules;

		#endregion

		public ActionRulesControlViewModel(Func<bool, IActionRuleListControlViewModel> actionRuleListControlViewModelProvider)
		{
			// The list view model is created once here and reused by every Update call, so its
			// state carries over between configurations except for what Update resets.
			this.actionRuleListControlViewModel = actionRuleListControlViewModelProvider(true);
		}

		#region Properties

		public override string Title => Resources.SelectConfiguration_SelectActionRules_Title;

        public override string TelemetryName => UserInteractionTelemetryResources.ActionRulesControl;

		public IActionRuleListControlViewModel ActionRuleListControlViewModel => this.actionRuleListControlViewModel;

		/// <summary>
		/// Example: with no rule checked but RemoveExistingActionRules true, Next is still enabled,
		/// so the wizard can clear existing rules without copying any.
		/// </summary>
		public override bool CanNavigateToNext => this.actionRuleListControlViewModel.ActionRuleViewModels.Any(element => element.IsChecked) || this.actionRuleListControlViewModel.RemoveExistingActionRules;

		public bool HasChanges => this.actionRuleListControlViewModel.HasChanges;

		#endregion

		#region Public methods

		public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
          return TaskBuilder.FromIsCompleted();
        }

		public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
			wizardState.RemoveExistingActionRules = this.actionRuleListControlViewModel.RemoveExistingActionRules;
			wizardState.SelectedActionRules = this.actionRuleListControlViewModel.ActionRuleViewModels.Where(item => item.IsChecked).Select(viewModel => viewModel.ActionRule).ToList();
			// Schedules go along only with rules: if no rule is checked, the state gets an empty
			// list instead of the schedules that Update stored.
			wizardState.SelectedSchedules = wizardState.SelectedActionRules.Any() ? this.schedules : new List<ScheduleDto>();
		}

        public void Update(Configuration configuration, bool isChecked, bool isMergedSource, bool isSourceAndTargetSame)
		{
			this.schedules = configuration.Schedules;
			this.actionRuleListControlViewModel.ActionRuleViewModels = ActionRuleConverter.ToViewModels(configuration.ActionRules);
			this.actionRuleListControlViewModel.IsSelectAllChecked = isChecked;
			// A new configuration clears the remove flag and then HasChanges, after the rule list
			// and select-all state have been replaced, so earlier user choices do not carry over.
			this.actionRuleListControlViewModel.RemoveExistingActionRules = false;
			this.actionRuleListControlViewModel.HasChanges = false;
			this.UpdateInformationMessage(configuration, isMergedSource, isSourceAndTargetSame);
		}

		/// <summary>
		/// Sets exactly one message and the HasActionRules flag from the first matching case, so
		/// the order of the checks decides which message wins.
		/// </summary>
		private void UpdateInformationMessage(Configuration configuration, bool isMergedSource, bool isSourceAndTargetSame)
		{
			var actionRules = this.actionRuleListControlViewModel.ActionRuleViewModels;

			// Normal case: an unmerged source that differs from the target and has at least one
			// rule shows no message and marks the list as having rules.
			if (!isMergedSource && !isSourceAndTargetSame && actionRules.Any())
			{
				this.actionRuleListControlViewModel.InformationMessage = string.Empty;
				this.actionRuleListControlViewModel.HasActionRules = true;
				return;
			}

			// Same source and target is tested before merged source, so when both flags are true
			// the same-source message is shown.
			if (isSourceAndTargetSame)
			{
				this.actionRuleListControlViewModel.InformationMessage = Resources.ConfigurationWizard_ActionRules_SourceAndTargetSame;
				this.actionRuleListControlViewModel.HasActionRules = false;
				return;
			}

			if (isMergedSource)
			{
				this.actionRuleListControlViewModel.InformationMessage = Resources.ConfigurationWizard_ActionRules_MergedSource;
				this.actionRuleListControlViewModel.HasActionRules = false;
				return;
			}

			// Reached only when the rule list is empty; the source's support flag then decides
			// between the no-support and no-rules messages.
			if (!configuration.IsSourceSupportingActionRules)
			{
				this.actionRuleListControlViewModel.InformationMessage = Resources.ConfigurationWizard_ActionRules_NoSupport;
				this.actionRuleListControlViewModel.HasActionRules = false;
				return;
			}

			// Always true here, because the previous branch returned on false, so an empty list
			// from a supporting source shows the no-rules message.
			if (configuration.IsSourceSupportingActionRules)
			{
				this.actionRuleListControlViewModel.InformationMessage = Resources.ConfigurationWizard_ActionRules_NoRulesExists;
				this.actionRuleListControlViewModel.HasActionRules = false;
				return;
			}
		}
		#endregion
	}
}
