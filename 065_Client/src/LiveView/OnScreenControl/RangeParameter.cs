/*
 * Adds numeric bounds, a step and the current selection to ParameterBase.
 */
namespace Client.LiveView.OnScreenControl
{
    public class RangeParameter : ParameterBase
    {
        public double Maximum { get; set; }

        public double Minimum { get; set; }

        public double Step { get; set; }

        public double SelectedValue { get; set; }
    }
}
