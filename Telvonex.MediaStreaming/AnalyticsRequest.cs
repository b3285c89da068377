namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Which analytics overlay data a stream request asks for.
    /// </summary>
    public enum AnalyticsRequest
    {
        NoAnalytics = 0,
        None = NoAnalytics,
        BoundingBox = 1,
        Enable = BoundingBox,
        Polygon = 2,
    }
}
