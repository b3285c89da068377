namespace WindowsClientApi.VideoSourceHandling.TimeOverlay
{
    /// <summary>
    /// OtherOverlayInUse: the camera shows another overlay, which is left as it is.
    /// </summary>
    public enum SetOverlayResult
    {
        Success,
        OtherOverlayInUse,
        Failed,
    }
}
