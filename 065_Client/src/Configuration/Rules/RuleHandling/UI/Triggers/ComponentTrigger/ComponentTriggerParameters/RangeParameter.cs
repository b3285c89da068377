/*
 * Integer range parameter model with its bounds and the last value parsed from the editor.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    public class RangeParameter : ParameterBase
    {
        public int Maximum { get; set; }

        public int Minimum { get; set; }

        public int SelectedValue { get; set; }
    }
}
