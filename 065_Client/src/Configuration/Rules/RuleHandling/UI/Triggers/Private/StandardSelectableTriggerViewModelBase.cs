/*
 * Intermediate base class that marks a trigger option as standard through
 * IStandardSelectableTriggerViewModel while passing all display values unchanged to the selectable
 * base.
 */
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private
{
    internal abstract class StandardSelectableTriggerViewModelBase : SelectableTriggerViewModelBase, IStandardSelectableTriggerViewModel
    {
        protected StandardSelectableTriggerViewModelBase(string name, string tooltip, string description, TriggerType triggerType, string automationId, string telemetryName, string helpTopic) : base(name, tooltip, description, triggerType, automationId, telemetryName, helpTopic)
        {
        }
    }
}
