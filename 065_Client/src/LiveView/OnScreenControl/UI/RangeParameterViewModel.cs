/*
 * Presents a numeric range parameter as free text. The setter parses the text, enables Next only
 * for a value that is in range and on a step, and writes the parsed number into the parameter. A
 * RangeValidationRule with the same bounds and step is registered for SelectedValue, and OnLoaded
 * fills the text with the parameter's default.
 */
using System.Globalization;
using System.Linq.Expressions;

namespace Client.LiveView.OnScreenControl.UI
{
    public class RangeParameterViewModel : OnScreenControlParameterViewModelBase
    {
        private readonly double max;
        private readonly double min;
        private readonly double step;
        private readonly string defaultValue;

        #region Constructor
        public RangeParameterViewModel(RangeParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.NiceName;
            min = parameter.Minimum;
            max = parameter.Maximum;
            step = parameter.Step;
            defaultValue = parameter.DefaultValue;
            // The hint is formatted with the minimum, the first step above it and the maximum;
            // minimum 0, step 0.5 and maximum 10 give 0, 0.5 and 10.
            DescriptionText = string.Format(CultureInfo.InvariantCulture, Client.Properties.Resources.RangeParameterViewModel_Enter_a_number_0_1_2, parameter.Minimum, parameter.Minimum + parameter.Step, parameter.Maximum);
            // The rule takes max, min and step in that order, matching its constructor.
            RegisterValidators(() => SelectedValue, () => !string.IsNullOrEmpty(SelectedValue), new RangeValidationRule(max, min, step));
        }
        #endregion

        #region Properties
        public string DescriptionText { get; set; }
        public string SelectedValue
        {
            get { return Get<string>(nameof(SelectedValue)); }
            set
            {
                // Commas become dots before parsing with the invariant culture, so both "1.5" and
                // "1,5" parse as 1.5 whatever the current culture is.
                string selectedValueString = value.Replace(",", ".");
                // Counted from the minimum, a value up to 0.1 from a step passes: with minimum 0
                // and step 0.5, 1.05 and 0.95 pass but 1.2 fails.
                CanNavigateToNext = double.TryParse(selectedValueString, NumberStyles.Float, CultureInfo.InvariantCulture, out selectedValue) && selectedValue <= max && selectedValue >= min && System.Math.Abs(System.Math.IEEERemainder(selectedValue - min, step)) <= 0.1;
                ((RangeParameter)Parameter).SelectedValue = selectedValue;
                // The raw text is stored, not the dot-normalised one. A failed parse leaves
                // selectedValue at 0, which the parameter receives while Next stays disabled.
                Set(value, nameof(SelectedValue));
            }
        }
        #endregion

        #region Public methods
        public override void OnLoaded()
        {
            // A null default becomes an empty string, because the setter calls Replace on the
            // value.
            SelectedValue = defaultValue ?? string.Empty;
        }
        #endregion

        #region Member variables
        /// <summary>
        /// Holds the last parsed number. It is the out target of TryParse in the SelectedValue
        /// setter.
        /// </summary>
        private double selectedValue;
        #endregion
    }
}
