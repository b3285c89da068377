/*
 * Holds fields common to the parameter kinds; DefaultValue is the starting value or option id,
 * kept as a string.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters
{
    public abstract class ParameterBase
    {
        public string ParameterId { get; set; }

        public string DisplayName { get; set; }

        public string DefaultValue { get; set; }

        public ParameterType ParameterType { get; set; }
    }
}
