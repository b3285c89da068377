namespace Client.Configuration.Discovery
{
    /// <summary>
    /// How a discovered camera is set to record once added.
    /// </summary>
    public enum RecordingType
    {
        Unknown,
        MotionDetection,
        Continuous,
        None
    }
}
