namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    using Client.Common.Cache.ComponentTriggers.Data;

    /// <summary>
    /// <para>
    /// This class represents a base parameter.
    /// </para>
    /// </summary>
    public abstract class ParameterBase
    {
        /// <summary>
        /// Gets or sets an id of a parameter.
        /// </summary>
        public string ParameterId { get; set; }

        /// <summary>
        /// Gets or sets a name of a parameter.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a value that represents a default value.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        public ParameterType ParameterType { get; set; }
    }
}
