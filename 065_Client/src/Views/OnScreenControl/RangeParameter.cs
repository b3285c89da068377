/*
 * Numeric parameter with bounds, step size and the chosen value as doubles.
 */
namespace Client.Views.OnScreenControl
{
    public class RangeParameter : ParameterBase
    {
        public double Maximum { get; set; }

        public double Minimum { get; set; } 

        public double Step { get; set; } 

        public double SelectedValue { get; set; }
    }
}
