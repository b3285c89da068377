/*
 * Two kinds of plugin parameter: a value range or an enumeration.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters
{
    public enum ParameterType
    {
        Range,
        Enumeration
    }
}
