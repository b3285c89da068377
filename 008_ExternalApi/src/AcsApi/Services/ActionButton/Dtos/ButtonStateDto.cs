namespace ExternalApi.AcsApi.Services.ActionButton.Dtos
{
    /// <summary>
    /// State of an action button.
    /// </summary>
    public enum ButtonStateDto
    {
        /// <summary>Button is toggled.</summary>
        Toggled,
        /// <summary>Button is untoggled.</summary>
        Untoggled,
        /// <summary>Button is disabled.</summary>
        Disabled
    }
}
