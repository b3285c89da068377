using System.Globalization;
using Client.Common.UI.UIHelpers;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    /// <summary>
    /// Viewmodel of a range parameter for a <see cref="WindowsClientApi.Services.RuleHandling.Actions.ActionType.Component"/> action.
    /// </summary>
    public class RangeParameterViewModel : ComponentActionParameterViewModelBase
    {
        private readonly string defaultValue;
        private int selectedValue;
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeParameterViewModel"/> class.
        /// </summary>
        /// <param name="parameter">Parameter to use in this viewmodel.</param>
        public RangeParameterViewModel(RangeParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.DisplayName;
            Minimum = parameter.Minimum;
            Maximum = parameter.Maximum;
            defaultValue = parameter.DefaultValue;
        }
        /// <summary>
        /// Gets the minimum value of the parameter.
        /// </summary>
        public int Minimum { get; }
        /// <summary>
        /// Gets the maximum value of the parameter.
        /// </summary>
        public int Maximum { get; }
        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        public string? SelectedValue
        {
            get => Get<string>();
            set
            {
                // Only input that parses as a whole number in invariant format reaches the model
                // parameter; anything else stays in the view state but leaves the parameter's last
                // parsed value untouched. For example, "1,000" parses to 1000 and is stored back
                // as "1000", while "abc" is kept as typed.
                if (int.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out selectedValue))
                {
                    ((RangeParameter)Parameter).SelectedValue = selectedValue;
                    // Re-storing the parsed number normalises the displayed text, so " 42" becomes
                    // "42".
                    Set(selectedValue.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    Set(value);
                }
            }
        }
        /// <inheritdoc />
        public override void OnLoaded()
        {
            // Routing the default through the setter pushes it into the parameter when the default
            // parses.
            SelectedValue = defaultValue;
        }
        /// <inheritdoc />
        public bool ValidateView()
        {
            // A null value fails at once, before the binding validation of the view is run.
            return SelectedValue != null && DataBindingHelper.ValidateAndUpdate(false, View.Element);
        }
    }
}
