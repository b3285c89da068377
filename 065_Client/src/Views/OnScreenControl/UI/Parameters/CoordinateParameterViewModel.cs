/*
 * Holds a picked point for a coordinate parameter. Setting SelectedValue writes the pair into the
 * parameter as JSON text and allows moving on. OnLoaded disables moving on until a new point is
 * set.
 */
using System;
using Client.Views.OnScreenControl;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class CoordinateParameterViewModel : OnScreenControlParameterViewModelBase
    {
        public CoordinateParameterViewModel(ParameterBase parameter)
        {
            Parameter = parameter;
            CanNavigateToNext = false;
        }

        public Tuple<double, double> SelectedValue
        {
            get => Get<Tuple<double, double>>();
            set
            {
                // Interpolation follows the current culture, so a decimal comma is swapped for a
                // dot: 0,25 and 0,5 become "[0.25, 0.5]".
                var xCoordinate = $"{value.Item1}".Replace(',', '.');
                var yCoordinate = $"{value.Item2}".Replace(',', '.');

                Parameter.JsonValue = $"[{xCoordinate}, {yCoordinate}]";
                Set(value);
                CanNavigateToNext = true;
            }
        }

        public override void OnLoaded()
        {
            CanNavigateToNext = false;
            base.OnLoaded();
        }
    }
}
