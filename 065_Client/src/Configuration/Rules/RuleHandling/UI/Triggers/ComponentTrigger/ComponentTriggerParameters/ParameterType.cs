/*
 * Kinds of trigger parameter; Range, being first, is the default value.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    public enum ParameterType
    {
        Range,
        Enumeration,
    }
}
