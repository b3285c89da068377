namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// <para>
    /// This class represents a base view model for a component action parameter.
    /// </para>
    /// </summary>
    public abstract class ComponentActionParameterViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Get or sets a parameter.
        /// </summary>
        public ParameterBase Parameter { get; set; }

        /// <summary>
        /// Gets or sets a info text.
        /// </summary>
        public string InfoText { get; set; }
    }
}
