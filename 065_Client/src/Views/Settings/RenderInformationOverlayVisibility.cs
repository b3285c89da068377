namespace Client.Views.Settings;

/// <summary>
/// Defines if the render information overlay shall be visible in live tabs.
/// </summary>
public enum RenderInformationOverlayVisibility
{
    /// <summary>
    /// DebugVisible shows extra diagnostic details.
    /// </summary>
    Hidden = 0,
    Visible,
    DebugVisible
}
