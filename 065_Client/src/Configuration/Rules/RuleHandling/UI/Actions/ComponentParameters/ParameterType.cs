namespace Client.Configuration.Rules.RuleHandling.UI.Actions.ComponentParameters
{
    /// <summary>
    /// Identifies the type of the component parameter.
    /// </summary>
    public enum ParameterType
    {
        /// <summary>
        /// A parameter with a certain numerical range. Eg for PTZ-movements or zoom.
        /// </summary>
        Range,

        /// <summary>
        /// A parameter that is an enumeration. Eg for focus type or brightness mode.
        /// </summary>
        Enumeration,
    }
}
