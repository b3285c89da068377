using System.Globalization;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Views.OnScreenControl.UI
{
    public class RangeParameterViewModel : OnScreenControlParameterViewModelBase
    {
        private readonly double max;
        private readonly double min;
        private readonly double step;
        private readonly string defaultValue;
        private double selectedValue;
        
        public RangeParameterViewModel(RangeParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.NiceName;
            min = parameter.Minimum;
            max = parameter.Maximum;
            step = parameter.Step;
            defaultValue = parameter.DefaultValue;
            
            // The hint shows the minimum, the next step value and the maximum; for example min 0,
            // step 5 and max 100 give 0, 5 and 100.
            DescriptionText = string.Format(CultureInfo.InvariantCulture, Resources.RangeParameterViewModel_Enter_a_number_0_1_2, parameter.Minimum,
                parameter.Minimum + parameter.Step, parameter.Maximum);
            
            RegisterValidators(
                () => SelectedValue,
                () => !string.IsNullOrEmpty(SelectedValue),
                new RangeValidationRule(max, min, step));
        }

        /// <summary>
        /// Gets/Sets the text defining the input range and its step value
        /// </summary>
        public string DescriptionText { get; set; }

        /// <summary>
        /// Gets/Sets the text the numeric user input container should contain
        /// </summary>
        public string SelectedValue
        {
            get => Get<string>();
            set
            {
                // This mirrors RangeValidationRule. Counted from the minimum, a value up to 0.1 from
                // a step counts as on-step; for example 10.05 and 9.95 with minimum 0 and step 5
                // pass and 12 does not. The text is parsed with
                // invariant culture, so "1,5" does not parse as 1.5.
                CanNavigateToNext = double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out selectedValue) 
                                    && selectedValue <= max && selectedValue >= min && System.Math.Abs(System.Math.IEEERemainder(selectedValue - min, step)) <= 0.1;
                ((RangeParameter)Parameter).SelectedValue = selectedValue;
                Set(value);
            }
        }

        /// <summary>
        /// Sets the displayed value of the numeric user input container to the one defined in the onscreencontrol settings file, if one is defined
        /// </summary>
        public override void OnLoaded()
        {
            SelectedValue = defaultValue ?? string.Empty;
        }
    }
}
