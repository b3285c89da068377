/*
 * Immutable bundle that keeps a camera, its recording model and a stream controller together, all
 * fixed at construction.
 */
using Telvonex.MediaEngine.Streaming;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Tab.Playback
{
    public class StreamControllerData
    {
        /// <summary>
        /// None of the arguments is checked for null; each is stored as given and exposed through a
        /// get-only property.
        /// </summary>
        public StreamControllerData(CameraModel camera, RecordingModel recordingModel, IStreamController streamController)
        {
            Camera = camera;
            RecordingModel = recordingModel;
            StreamController = streamController;
        }

        public CameraModel Camera
        {
            get;
        }

        public RecordingModel RecordingModel
        {
            get;
        }

        public IStreamController StreamController
        {
            get;
        }
    }
}
