namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    /// <summary>
    /// Represents a text field parameter.
    /// </summary>
    public class TextFieldParameter : ParameterBase
    {
        /// <summary>
        /// Maximum length of text.
        /// </summary>
        public const int MaximumTextLength = 255;

        /// <summary>
        /// Gets or sets the value of the text field.
        /// </summary>
        public string? SelectedValue { get; set; }
    }
}
