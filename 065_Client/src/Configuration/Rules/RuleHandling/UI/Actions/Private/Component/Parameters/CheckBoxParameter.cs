/*
 * Parameter model for a yes/no input, holding its current state.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    public class CheckBoxParameter : ParameterBase
    {
        public bool SelectedValue { get; set; }
    }
}
