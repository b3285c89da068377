namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    using System.Globalization;

    using Client.Common.UI.UIHelpers;

    /// <summary>
    /// <para>
    /// This class represents a range parameter view model.
    /// </para>
    /// </summary>
    public class RangeParameterViewModel : ComponentActionParameterViewModelBase
    {
        /// <summary>
        /// The default value.
        /// </summary>
        private readonly string defaultValue;

        /// <summary>
        /// The currently selected value.
        /// </summary>
        private int selectedValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeParameterViewModel"/> class.
        /// </summary>
        /// <param name="parameter">Range action parameter.</param>
        public RangeParameterViewModel(RangeParameter parameter)
        {
            this.Parameter = parameter;
            this.InfoText = parameter.DisplayName;
            // The bounds are copied once, so later changes on the parameter are not reflected
            // here.
            this.Minimum = parameter.Minimum;
            this.Maximum = parameter.Maximum;
            this.defaultValue = parameter.DefaultValue;
        }

        /// <summary>
        /// Gets the <see cref="RangeParameter.Minimum"/>.
        /// </summary>
        public int Minimum { get; }

        /// <summary>
        /// Gets the <see cref="RangeParameter.Maximum"/>.
        /// </summary>
        public int Maximum { get; }

        /// <summary>
        /// Gets or sets the value that is selected.
        /// </summary>
        public string SelectedValue
        {
            get => this.Get<string>();

            set
            {
                // Parses with the invariant culture and number style, so "1,000" becomes 1000 and
                // is shown back as "1000". Minimum and Maximum are not enforced here.
                if (int.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out this.selectedValue))
                {
                    ((RangeParameter)this.Parameter).SelectedValue = this.selectedValue;
                    // Stores the normalized text, not the raw input.
                    this.Set(this.selectedValue.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    // If something's wrong... pass info to the bindings.
                    this.Set(value);
                }
            }
        }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            // A null or non-numeric default leaves the parameter's SelectedValue unchanged and the
            // text as given.
            this.SelectedValue = this.defaultValue;
        }

        /// <summary>
        /// Validate the view.
        /// </summary>
        /// <returns>
        /// True when the view is successfully validated and updated.
        /// </returns>
        public bool ValidateView()
        {
            // A null value fails without touching the view. Otherwise the result depends on the
            // view's binding validation.
            return this.SelectedValue != null && DataBindingHelper.ValidateAndUpdate(false, this.View.Element);
        }
    }
}
