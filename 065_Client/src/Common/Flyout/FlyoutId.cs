namespace Client.Common.Flyout
{
    /// <summary>
    /// Identifies a workspace flyout.
    /// </summary>
    public enum FlyoutId
    {
        Unknown,
        DeviceTags,
    }
}
