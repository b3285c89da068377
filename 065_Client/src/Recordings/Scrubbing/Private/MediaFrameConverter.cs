using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Common.Snapshots;
using WindowsClientApi.Video.RecordingSnapshot;

namespace Client.Recordings.Scrubbing.Private {
    /// <summary>
    /// Turns a server's snapshot frames into the frame the scrubbing views decode, tied to the
    /// camera on the server that sent it.
    /// </summary>
    internal static class MediaFrameConverter {
        public static SnapshotMediaFrame To(SnapshotMediaFrameDto frame) {
            return new SnapshotMediaFrame(new CameraId(frame.CameraId, (ServerId)frame.ServerId), frame.MediaFrames, frame.MediaTypeData);
        }
    }
}
