namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    /// <summary>
    /// Represents a text box parameter.
    /// </summary>
    public class TextBoxParameter : ParameterBase
    {
        /// <summary>
        /// Gets or sets the value of the text box.
        /// </summary>
        public string? SelectedValue { get; set; }
    }
}
