using Client.Common.Cameras;

namespace Client.Common.Cameras.Data
{
    /// <summary>
    /// Event arguments for when the recording state of a camera has changed.
    /// </summary>
    public class RecordingStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The UI camera object representing the state change.
        /// </summary>
        public CameraModel Camera { get; }

        /// <summary>
        /// Stores the camera as given. Null is not rejected.
        /// </summary>
        public RecordingStateChangedEventArgs(CameraModel camera)
        {
            Camera = camera;
        }
    }
}
