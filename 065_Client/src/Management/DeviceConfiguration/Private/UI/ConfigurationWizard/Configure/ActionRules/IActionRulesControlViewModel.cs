/*
 * Configuration wizard page for action rules, refreshed by Update with a configuration and three
 * flags, and reporting HasChanges.
 */
namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.ActionRules;

using Client.Common.UI.Wizard;

interface IActionRulesControlViewModel : IWizardPage<WizardState>
{
    bool HasChanges { get; }

    void Update(Configuration configuration, bool isChecked, bool isMergedSource, bool isSourceAndTargetSame);
}
