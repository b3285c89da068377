namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    /// <summary>
    /// Enumeration defining the available trigger data parameters that can be used
    /// in actions to display trigger information or control behavior.
    /// </summary>
    public enum TriggerDataParameter
    {
        /// <summary>
        /// Represents the type of the trigger. Named TriggerType to not conflict with Type.GetType().
        /// </summary>
        TriggerType,

        /// <summary>
        /// Represents the unique identifier of the source that generated the trigger.
        /// </summary>
        SourceId,

        /// <summary>
        /// Represents the name of the source that generated the trigger.
        /// </summary>
        SourceName,

        /// <summary>
        /// Represents the UTC time when the trigger was generated.
        /// </summary>
        TimeUtc,

        /// <summary>
        /// Represents the local operator time when the trigger was generated.
        /// </summary>
        TimeLocal,
    }
}
