/*
 * Groups a camera, a recording model and a stream controller into one read-only record; the
 * constructor stores the three references as given, without null checks.
 */
using Client.Common.Cameras.Data;
using Telvonex.MediaEngine.Streaming;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Navigation.Playback
{
    public class StreamControllerData
    {
        public StreamControllerData(CameraModel camera, RecordingModel recordingModel, IStreamController streamController)
        {
            this.Camera = camera;
            this.RecordingModel = recordingModel;
            this.StreamController = streamController;
        }

        public CameraModel Camera { get; }

        public RecordingModel RecordingModel { get; }

        public IStreamController StreamController { get; }
    }
}
