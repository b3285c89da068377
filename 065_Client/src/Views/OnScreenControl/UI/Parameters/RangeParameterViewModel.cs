/*
 * Edits a numeric range parameter as text. Bounds, step and default are copied from the parameter
 * at construction. The SelectedValue setter parses the text and allows moving on only for an
 * in-range value close to a step. It writes the parsed number into the parameter whether or not it
 * passes. A RangeValidationRule with the same bounds is also registered for SelectedValue, with
 * the condition that the text is non-empty.
 */
using System.Globalization;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;
using Client.Views.OnScreenControl;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class RangeParameterViewModel : OnScreenControlParameterViewModelBase
    {
        private readonly double max;
        private readonly double min;
        private readonly double step;
        private readonly string defaultValue;
        /// <summary>
        /// Receives the parse result directly as the TryParse out argument.
        /// </summary>
        private double selectedValue;

        public RangeParameterViewModel(RangeParameter parameter)
        {
            Parameter = parameter;
            
            InfoText = parameter.NiceName;
            min = parameter.Minimum;
            max = parameter.Maximum;
            step = parameter.Step;
            defaultValue = parameter.DefaultValue;

            // The text gets the minimum, the first step above it and the maximum; minimum 0, step
            // 2 and maximum 10 supply 0, 2 and 10.
            DescriptionText = string.Format(CultureInfo.InvariantCulture, Resources.RangeParameterViewModel_Enter_a_number_0_1_2, parameter.Minimum, parameter.Minimum + parameter.Step, parameter.Maximum);
            // The rule's constructor takes maximum first, then minimum, then step, matching this
            // order.
            RegisterValidators(() => SelectedValue,
                            () => !string.IsNullOrEmpty(SelectedValue),
                            new RangeValidationRule(max, min, step));
        }

        public string DescriptionText { get; set; }

        public string SelectedValue
        {
            get => Get<string>();
            set
            {
                // Parsing uses the invariant culture, so "2.5" is two and a half and a comma
                // counts as a thousands separator. Bounds are inclusive. Counted from the minimum,
                // a value up to 0.1 from a step passes: with minimum 0 and step 2, 8 passes and 7
                // fails.
                CanNavigateToNext = double.TryParse(
                                           value, 
                                           NumberStyles.Number,
                                           CultureInfo.InvariantCulture, 
                                           out selectedValue) 
                                   && selectedValue <= max 
                                   && selectedValue >= min 
                                   && System.Math.Abs(System.Math.IEEERemainder(selectedValue - min, step)) <= 0.1;
                // A failed parse leaves selectedValue at 0, so the parameter receives 0 while
                // moving on stays blocked. An out-of-range number is stored as parsed.
                var casted = (RangeParameter)Parameter;
                casted.SelectedValue = selectedValue;
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            // A missing default becomes empty text, which fails to parse and so starts with moving
            // on disabled.
            SelectedValue = defaultValue ?? string.Empty;
        }
    }
}
