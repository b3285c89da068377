/*
 * Editor view model for an integer range parameter. Text entered into SelectedValue is parsed with
 * the invariant culture, and only successful parses reach the RangeParameter model.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    using System.Globalization;
    using Client.Common.UI.UIHelpers;

    public class RangeParameterViewModel : ComponentTriggerParameterViewModelBase
    {
        private readonly string defaultValue;
        /// <summary>
        /// This is the out target of int.TryParse, so it also becomes 0 whenever a parse fails.
        /// </summary>
        private int selectedValue;

        public RangeParameterViewModel(RangeParameter parameter)
        {
            this.Parameter = parameter;
            this.InfoText = parameter.DisplayName;
            this.Minimum = parameter.Minimum;
            this.Maximum = parameter.Maximum;
            this.defaultValue = parameter.DefaultValue;
        }

        public int Minimum { get; }

        public int Maximum { get; }

        public string SelectedValue
        {
            get => this.Get<string>();
            set
            {
                // NumberStyles.Number accepts a sign, surrounding spaces, group separators and a
                // decimal point with a zero fraction. So "1,000" is stored as "1000", while "12.5"
                // or "abc" is kept as typed and leaves the model's SelectedValue unchanged.
                // Minimum and Maximum are not checked here.
                if (int.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out this.selectedValue))
                {
                    ((RangeParameter)this.Parameter).SelectedValue = this.selectedValue;
                    this.Set(this.selectedValue.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    this.Set(value);
                }
            }
        }

        public override void OnLoaded()
        {
            this.SelectedValue = this.defaultValue;
        }

        public bool ValidateView()
        {
            // Null text fails at once; otherwise validation is handed to
            // DataBindingHelper.ValidateAndUpdate for the view's element.
            return this.SelectedValue != null && DataBindingHelper.ValidateAndUpdate(false, this.View.Element);
        }
    }
}
