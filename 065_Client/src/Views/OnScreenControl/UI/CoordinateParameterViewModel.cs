/*
 * Holds a coordinate parameter. Setting SelectedValue writes the pair into the underlying
 * ShapeParameter and enables moving to the next step, while OnLoaded disables that again before
 * the base load runs.
 */
using System;

namespace Client.Views.OnScreenControl.UI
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
                CanNavigateToNext = true;
                ((ShapeParameter) Parameter).SelectedValue = value;
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            CanNavigateToNext = false;
            base.OnLoaded();
        }
    }
}
