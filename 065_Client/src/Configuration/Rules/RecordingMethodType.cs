namespace Client.Configuration.Rules
{
    /// <summary>
    /// The ways a camera can be set to record, each kept by its own recording rule.
    /// </summary>
    public enum RecordingMethodType
    {
        Continuous,
        Motion,
        Manual,
        ObjectDetection,
        ObjectInArea,
    }
}
