/*
 * Starts and stops speaking to a speaker device for a camera, with events for start, failure and
 * finish. Speaking state can be queried overall, per speaker device, or per device and view frame.
 * viewFrameId is optional when starting. GetSpeakDuration returns a TimeSpan per device.
 */
using System;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace Client.Views.Cameras.DoorStation
{
    public interface ISpeakerService
    {
        event EventHandler<SpeakEventArgs> SpeakStarted;

        event EventHandler<SpeakEventArgs> SpeakFailed;

        event EventHandler<SpeakEventArgs> SpeakFinished;

        Task StartSpeakingAsync(IdDto cameraId, IdDto speakerDeviceId, bool isIncomingCall, int? viewFrameId);

        void StopSpeaking(IdDto speakerDeviceId);

        TimeSpan GetSpeakDuration(IdDto speakerDeviceId);

        bool IsSpeaking();

        bool IsSpeaking(IdDto speakerDeviceId);

        bool IsSpeaking(IdDto speakerDeviceId, int viewFrameId);

        bool IsIncomingCall(IdDto speakerDeviceId);
    }
}
