namespace Client.LiveView.Ptz
{
    /// <summary>
    /// One digital zoom, pan or tilt step asked for by a view frame; None asks for nothing.
    /// </summary>
    public enum PtzAction
    {
        None,
        RestoreZoom,
        ZoomIn,
        ZoomOut,
        PanLeft,
        PanRight,
        TiltUp,
        TiltDown
    }
}
