namespace Client.Common.Cameras.Data
{
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// The state of each kind of recording of a camera, kept up to date from the server's recording state events.
    /// </summary>
    public class RecordingStates : Notifier
    {
        public RecordingState ManualRecordingState
        {
            get => Get<RecordingState>();
            set => Set(value);
        }

        public RecordingState ContinuousRecordingState
        {
            get => Get<RecordingState>();
            set => Set(value);
        }

        public RecordingState MotionRecordingState
        {
            get => Get<RecordingState>();
            set => Set(value);
        }

        public RecordingState ObjectDetectionRecordingState
        {
            get => Get<RecordingState>();
            set => Set(value);
        }

        public RecordingState ActionRuleRecordingState
        {
            get => Get<RecordingState>();
            set => Set(value);
        }
    }
}
