namespace CA.Core.Text
{
    /// <summary>
    /// The trigger data tokens a user puts into an HTTP notification or e-mail action; the server puts the
    /// trigger's values in their place when the action runs. The substituting server is not in this tree:
    /// the token texts are written from the parameter names.
    /// </summary>
    public static class TriggerDataParameters
    {
        public const string TriggerType = "%TriggerType%";
        public const string SourceId = "%SourceId%";
        public const string SourceName = "%SourceName%";
        public const string TimeUtc = "%TimeUtc%";
        public const string TimeLocal = "%TimeLocal%";
        public const string ServerId = "%ServerId%";
        public const string DeviceId = "%DeviceId%";
        public const string CameraId = "%CameraId%";
        public const string CameraSnapshot = "%CameraSnapshot%";
        public const string EventName = "%EventName%";
        public const string EventState = "%EventState%";
    }
}
