/*
 * Carries the speaker device id and optional view frame id with each speak event. ViewFrameId is
 * null when speaking started without a view frame.
 */
namespace Client.LiveView.WorkspaceLiveView.DoorStation
{
    using System;

    using WindowsClientApi.Common;

    public class SpeakEventArgs : EventArgs
    {
        public SpeakEventArgs(IdDto speakerDeviceId, int? viewFrameId)
        {
            this.SpeakerDeviceId = speakerDeviceId;
            this.ViewFrameId = viewFrameId;
        }

        public IdDto SpeakerDeviceId { get; private set; }

        public int? ViewFrameId { get; private set; }
    }
}
