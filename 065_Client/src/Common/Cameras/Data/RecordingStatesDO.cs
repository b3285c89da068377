namespace Client.Common.Cameras.Data
{
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// The manual, continuous and motion recording states of a camera (configuration pages).
    /// </summary>
    public class RecordingStatesDO
    {
        public RecordingState ManualRecordingState { get; set; }

        public RecordingState ContinuousRecordingState { get; set; }

        public RecordingState MotionRecordingState { get; set; }
    }
}
