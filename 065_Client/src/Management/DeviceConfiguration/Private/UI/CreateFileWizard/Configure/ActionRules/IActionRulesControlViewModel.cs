/*
 * Create file wizard action rules page, wrapping an action rule list view model that also holds
 * RemoveExistingActionRules.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.ActionRules;

using Client.Common.UI.Wizard;
using Client.Management.DeviceConfiguration.Private.UI.ActionRulesList;

interface IActionRulesControlViewModel : IWizardPage<WizardState>
{
    IActionRuleListControlViewModel ActionRuleListControlViewModel { get; }
}
