/*
 * Drives the wizard page where action rules are chosen for a configuration file. On forward entry
 * it fills a list view model with the rules available in the wizard state, and when the page is
 * left it writes the checked rules back as the selection. An information message on the list
 * explains an empty list, telling a source without action rule support apart from one that has no
 * rules. Moving on requires at least one checked rule.
 */
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Management.DeviceConfiguration.Private.UI.ActionRulesList;
using Client.Properties;
using System;
using System.Linq;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.ActionRules
{
   internal class ActionRulesControlViewModel : WizardPageViewModelBase<WizardState>, IActionRulesControlViewModel
   {
      private readonly IActionRuleListControlViewModel actionRuleListControlViewModel;

      public ActionRulesControlViewModel(Func<bool, IActionRuleListControlViewModel> actionRuleListControlViewModelProvider)
      {
         // The list view model is created once per page, with false passed to the provider, and it
         // is reused on every visit.
         this.actionRuleListControlViewModel = actionRuleListControlViewModelProvider(false);
      }

      public override string Title => Resources.SelectConfiguration_SelectActionRules_Title;

      public override string TelemetryName => UserInteractionTelemetryResources.ActionRulesControl;

      public IActionRuleListControlViewModel ActionRuleListControlViewModel => this.actionRuleListControlViewModel;

      public override bool CanNavigateToNext => this.actionRuleListControlViewModel.ActionRuleViewModels.Any(element => element.IsChecked);

      public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
      {
         // Only forward entry rebuilds the list; returning from a later page keeps the existing
         // view models and their check marks.
         if (direction == WizardDirection.Forward)
         {
            this.actionRuleListControlViewModel.ActionRuleViewModels = ActionRuleConverter.ToViewModels(wizardState.ActionRules.Available);
         }

         this.UpdateInformationMessage(wizardState);

         return Telvonex.Core.Threading.TaskBuilder.FromIsCompleted();
      }

      public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
      {
         wizardState.ActionRules.Selected = this.actionRuleListControlViewModel.ActionRuleViewModels
            .Where(item => item.IsChecked)
            .Select(viewModel => viewModel.ActionRule)
            .ToList();
      }

      private void UpdateInformationMessage(WizardState wizardState)
      {
         // Available rules take precedence: if any rules exist, the message is cleared even when
         // the support flag is false.
         if (wizardState.ActionRules.Available.Any())
         {
            this.actionRuleListControlViewModel.InformationMessage = string.Empty;
            this.actionRuleListControlViewModel.HasActionRules = true;
         }
         else if (wizardState.ActionRules.IsSourceSupportingActionRules == false)
         {
            this.actionRuleListControlViewModel.InformationMessage = Resources.ConfigurationWizard_ActionRules_NoSupport;
            this.actionRuleListControlViewModel.HasActionRules = false;
         }
         else // Available.Count() == 0 and IsSourceSupportingActionRules == true
         {
            this.actionRuleListControlViewModel.InformationMessage = Resources.ConfigurationWizard_ActionRules_NoRulesExists;
            this.actionRuleListControlViewModel.HasActionRules = false;
         }
      }
   }
}
