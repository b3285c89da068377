/*
 * Event data for camera view events: DoorStationEventArgs carries a camera id and a call id, and
 * SpeakEventArgs carries a speaker device id plus an optional view frame id.
 */
using System;
using WindowsClientApi.Common;

namespace Client.Views.Cameras.DoorStation {
    public class DoorStationEventArgs : EventArgs {
        public DoorStationEventArgs(IdDto cameraId, string callId) {
            CameraId = cameraId;
            CallId = callId;
        }

        public IdDto CameraId { get; }
        public string CallId { get; }
    }

    public class SpeakEventArgs : EventArgs {
        public SpeakEventArgs(IdDto speakerDeviceId, int? viewFrameId) {
            SpeakerDeviceId = speakerDeviceId;
            ViewFrameId = viewFrameId;
        }
        public IdDto SpeakerDeviceId { get; private set; }
        public int? ViewFrameId { get; private set; }
    }
}
