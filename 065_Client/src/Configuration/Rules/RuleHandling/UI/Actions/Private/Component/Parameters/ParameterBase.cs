/*
 * Data shared by every parameter kind: its id, label, starting value as text, and kind.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    public abstract class ParameterBase
    {
        public string ParameterId { get; set; }

        public string DisplayName { get; set; }

        public string DefaultValue { get; set; }

        public ParameterType ParameterType { get; set; }
    }
}
