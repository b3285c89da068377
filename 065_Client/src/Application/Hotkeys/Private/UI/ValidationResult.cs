namespace Client.Application.Hotkeys.Private.UI
{
    /// <summary>
    /// Outcome of validating a new hotkey binding; only Ok and AssignedPart allow saving it.
    /// </summary>
    public enum ValidationResult
    {
        /// <summary>
        /// Pattern is already assigned to an other action.
        /// </summary>
        Assigned,

        /// <summary>
        /// Pattern is already assigned to an other action but not complete.
        /// Happens when an other binding has the same starting keys as the new binding.
        /// Can be used, only one binding will be used of the mathching ones.
        /// </summary>
        AssignedPart,

        /// <summary>
        /// Pattern not complete.
        /// </summary>
        IncompletePattern,

        /// <summary>
        /// No action selected.
        /// </summary>
        NoActionSelected,

        /// <summary>
        /// Pattern is valid but a value for parameter is missing (profile/preset/stream/position)
        /// </summary>
        NoParameterSelected,

        /// <summary>
        /// Pattern is null or empty.
        /// </summary>
        NullOrEmpty,

        /// <summary>
        /// Pattern valid.
        /// </summary>
        Ok
    }
}
