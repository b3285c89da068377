/*
 * Parameter model for a whole number between Minimum and Maximum, with its current value.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    public class RangeParameter : ParameterBase
    {
        public int Maximum { get; set; }

        public int Minimum { get; set; }

        public int SelectedValue { get; set; }
    }
}
