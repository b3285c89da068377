/*
 * Range parameters for the trigger editor: bounds plus the last valid number, a templated control,
 * and a view model that keeps the user's text and normalises it whenever it parses as an integer.
 * OnLoaded applies the default through that same setter.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component.Parameters
{
    public class RangeParameter : ParameterBase
    {
        public int Maximum { get; set; }
        public int Minimum { get; set; }
        public int SelectedValue { get; set; }
    }

    public class RangeParameterView : Control
    {
        static RangeParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeParameterView), new FrameworkPropertyMetadata(typeof(RangeParameterView)));
        }
    }

    public class RangeParameterViewModel : ComponentTriggerParameterViewModelBase
    {
        private int selectedValue = 0;
        private readonly string? defaultValue;

        public RangeParameterViewModel(RangeParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.DisplayName;
            Minimum = parameter.Minimum;
            Maximum = parameter.Maximum;
            defaultValue = parameter.DefaultValue;
        }

        public int Minimum { get; }
        public int Maximum { get; }
        public string SelectedValue
        {
            get => Get<string>();
            set
            {
                // NumberStyles.Number with the invariant culture turns " 1,000 " into "1000", also
                // copied to RangeParameter.SelectedValue; unparsable text is kept as typed while
                // the parameter keeps its last valid number.
                if (int.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out selectedValue))
                {
                    ((RangeParameter)Parameter).SelectedValue = selectedValue;
                    Set(value: selectedValue.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    Set(value);
                }

            }
        }

        public override void OnLoaded()
        {
            SelectedValue = defaultValue;
        }

        public bool ValidateView()
        {
            // Fails for null text; otherwise returns the outcome of binding validation on the
            // view's element.
            return SelectedValue != null && DataBindingHelper.ValidateAndUpdate(false, View.Element);
        }
    }
}
