using Client.Common.UI.UIHelpers;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    /// <summary>
    /// Viewmodel for <see cref="TextFieldParameter"/> to be used in the UI.
    /// </summary>
    public class TextFieldParameterViewModel : ComponentActionParameterViewModelBase
    {
        private readonly string defaultValue;
        /// <summary>
        /// Initializes a new instance of the <see cref="TextFieldParameterViewModel"/> class.
        /// </summary>
        /// <param name="parameter">The parameter to be used in the viewmodel.</param>
        public TextFieldParameterViewModel(TextFieldParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.DisplayName;
            defaultValue = parameter.DefaultValue;
            // Takes the shared 255-character limit so the view can bind to it.
            MaximumLength = TextFieldParameter.MaximumTextLength;
        }
        /// <summary>
        /// Gets the maximum length of the value allowed.
        /// </summary>
        public int MaximumLength { get; }
        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        public string? SelectedValue
        {
            get => Get<string>();
            set
            {
                ((TextFieldParameter)Parameter).SelectedValue = value;
                Set(value);
            }
        }
        /// <inheritdoc/>
        public override void OnLoaded()
        {
            // A null default becomes an empty string, so the field starts empty rather than null.
            SelectedValue = defaultValue ?? string.Empty;
        }
        /// <inheritdoc/>
        public bool ValidateView()
        {
            // Null counts as length 0, so an empty value passes the length check and only the
            // binding validation can reject it.
            return (SelectedValue?.Length ?? 0) <= MaximumLength && DataBindingHelper.ValidateAndUpdate(false, View.Element);
        }
    }
}
