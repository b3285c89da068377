namespace Client.Common.UI.Controls.Streaming.Private.Helpers;

/// <summary>
/// Selects the animation curve used by MoveTo.
/// </summary>
public enum ZoomTranslation
{
    Bouncy,
    BellCurve
}
