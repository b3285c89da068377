/*
 * Edits a numeric range parameter as text. Each entry is parsed with invariant culture and checked
 * against minimum, maximum and step; the result enables Next and is written into the parameter.
 * Loading fills in the default value, and a registered RangeValidationRule reports errors on
 * non-empty text.
 */
using System;
using System.Globalization;
using Client.Common.UI.ValidationRules;

namespace Client.LiveView.CameraFeatures.UI
{
    public class RangeParameterViewModel : CameraFeatureParameterViewModelBase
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
            // For minimum 0, step 5 and maximum 100, the text shows 0, 5 and 100 as the first,
            // second and last allowed values.
            DescriptionText = string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.RangeParameterViewModel_Enter_a_number_0_1_2, parameter.Minimum,
                parameter.Minimum + parameter.Step, parameter.Maximum);

            RegisterValidators(() => SelectedValue, () => !string.IsNullOrEmpty(SelectedValue), new RangeValidationRule(max, min, step));
        }

        public string DescriptionText { get; set; }

        public string SelectedValue
        {
            get { return Get<string>(); }
            set
            {
                // The value must not be null, since Replace is called on it. A comma becomes a
                // dot, so "2,5" parses as 2.5 under invariant culture.
                var newValue = value.Replace(",", ".");
                // The step check, counted from the minimum, allows up to 0.1 from the nearest step; with minimum 0 and
                // step 5, 10.05 and 9.95 pass but 10.5 does not. A failed parse leaves 0 in the parameter.
                CanNavigateToNext = double.TryParse(newValue, NumberStyles.Float, CultureInfo.InvariantCulture, out selectedValue) && selectedValue <= max && selectedValue >= min && Math.Abs(Math.IEEERemainder(selectedValue - min, step)) <= 0.1;
                ((RangeParameter)Parameter).SelectedValue = selectedValue;
                Set(value);
            }
        }

        public override void OnLoaded()
        {
            // A null default becomes an empty string, which fails to parse and leaves Next
            // disabled.
            SelectedValue = defaultValue ?? string.Empty;
        }
    }
}
