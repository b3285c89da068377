using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    /// <summary>
    /// Viewmodel for <see cref="TextBoxParameter"/> to be used in the UI.
    /// </summary>
    public class TextBoxParameterViewModel : ComponentActionParameterViewModelBase
    {
        /// <summary>
        /// The view check rejects a value longer than this, even though the registered rule only
        /// checks for empty text.
        /// </summary>
        private const int MaxValueLength = 512;
        private readonly string defaultValue;
        /// <summary>
        /// Initializes a new instance of the <see cref="TextBoxParameterViewModel"/> class.
        /// </summary>
        /// <param name="parameter">The parameter to be used in the viewmodel.</param>
        public TextBoxParameterViewModel(TextBoxParameter parameter)
        {
            Parameter = parameter;
            InfoText = parameter.DisplayName;
            defaultValue = parameter.DefaultValue;
            // Flags an empty or null value in the bound field; the length limit is enforced only
            // in the view check.
            RegisterValidators(() => SelectedValue,
                new NotEmptyOrNullStringValidationRule { ErrorMessage = Resources.ValidationRuleMessage_MustNotBeEmpty });
        }
        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        public string? SelectedValue
        {
            get => Get<string>();
            set
            {
                ((TextBoxParameter)Parameter).SelectedValue = value;
                // The parameter is updated before the view state, so it holds the same value the
                // binding sees.
                Set(value);
            }
        }
        /// <inheritdoc/>
        public override void OnLoaded()
        {
            SelectedValue = defaultValue;
        }
        /// <inheritdoc/>
        public bool ValidateView()
        {
            // This needs a value of 1 to 512 characters; empty or null fails.
            return !string.IsNullOrEmpty(SelectedValue) && SelectedValue.Length <= MaxValueLength;
        }
    }
}
