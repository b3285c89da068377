/*
 * Lists the two kinds of input a trigger parameter uses.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component.Parameters;

public enum ParameterType
{
    Range,
    Enumeration,
}
