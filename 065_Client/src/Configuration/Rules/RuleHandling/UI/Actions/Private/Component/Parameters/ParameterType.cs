/*
 * Lists the kinds of input an action parameter may be edited with.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters;

public enum ParameterType
{
    Range,
    Enumeration,
    TextField,
    TextBox,
    CheckBox,
}
