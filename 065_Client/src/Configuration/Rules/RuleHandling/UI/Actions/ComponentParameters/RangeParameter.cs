namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    /// <summary>
    /// <para>
    /// This class represents a range parameter.
    /// </para>
    /// </summary>
    public class RangeParameter : ParameterBase
    {
        /// <summary>
        /// Gets or sets a maximum range.
        /// </summary>
        public int Maximum { get; set; }

        /// <summary>
        /// Gets or sets a minimum range.
        /// </summary>
        public int Minimum { get; set; }

        /// <summary>
        /// Gets or sets a value that is a selected value.
        /// </summary>
        public int SelectedValue { get; set; }
    }
}
