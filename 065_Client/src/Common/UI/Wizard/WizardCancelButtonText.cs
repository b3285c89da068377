namespace Client.Common.UI.Wizard
{
    /// <summary>
    /// Text on the cancel button.
    /// </summary>
    public enum WizardCancelButtonText
    {
        /// <summary>
        /// Cancel is pinned to zero and is the default.
        /// </summary>
        Cancel = 0,
        Close,
    }
}
