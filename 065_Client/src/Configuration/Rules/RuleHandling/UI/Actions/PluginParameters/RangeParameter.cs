/*
 * Plugin parameter with an integer range, plus a view model that binds its value as text. Text
 * that parses as an integer is normalised and written back to the parameter. Any other text is
 * kept only in the view model.
 */
using System.Globalization;
using Client.Common.UI.UIHelpers;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters
{
	public class RangeParameter : ParameterBase
	{
		public int Maximum { get; set; }

		public int Minimum { get; set; }

        public int SelectedValue { get; set; }
    }

  public class RangeParameterViewModel : PluginActionParameterViewModelBase
	{
		private readonly string defaultValue;

    /// <summary>
    /// Out target of the parse. It is only meaningful after a successful parse.
    /// </summary>
    private int selectedValue;

    public RangeParameterViewModel(RangeParameter parameter)
		{
			Parameter = parameter;
			InfoText = parameter.DisplayName;
			// Bounds are copied once, so later changes to the parameter are not seen.
			Minimum = parameter.Minimum;
			Maximum = parameter.Maximum;
			defaultValue = parameter.DefaultValue;
		}

		public int Minimum { get; }

		public int Maximum { get; }

    public string SelectedValue
		{
			get
			{
				return Get<string>("SelectedValue");
			}
			set
			{
        // NumberStyles.Number accepts separators, so "1,000" parses to 1000 and is stored as
        // "1000". Text such as "abc" fails, and the parameter keeps its previous value.
        if (int.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out selectedValue))
        {
          var p = ((RangeParameter)Parameter);
		  p.SelectedValue = selectedValue;
          Set<string>(selectedValue.ToString(CultureInfo.InvariantCulture), nameof(SelectedValue));
          return;
        }
        Set<string>(value, nameof(SelectedValue));
      }
		}

		public override void OnLoaded()
		{
			// The default goes through the setter so it is parsed too. A null default leaves
			// SelectedValue null, and validation then fails.
			SelectedValue = defaultValue;
		}

		public bool ValidateView()
		{
			// A null selection fails validation before the bindings are checked.
			return SelectedValue != null && DataBindingHelper.ValidateAndUpdate(false, View.Element);
		}
	}
}
