namespace Client.LiveView.WorkspaceLiveView.DoorStation
{
    using System;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;

    /// <summary>
    /// What callers use of <see cref="Private.SpeakerService"/>: talking through a door station's speaker.
    /// </summary>
    public interface ISpeakerService
    {
        event EventHandler<SpeakEventArgs> SpeakStarted;

        event EventHandler<SpeakEventArgs> SpeakFailed;

        event EventHandler<SpeakEventArgs> SpeakFinished;

        Task StartSpeakingAsync(IdDto speakerDeviceId, bool isIncomingCall, int? viewFrameId);

        void StopSpeaking(IdDto speakerDeviceId);

        bool IsSpeaking(IdDto speakerDeviceId);

        bool IsSpeaking(IdDto speakerDeviceId, int viewFrameId);

        bool IsIncomingCall(IdDto speakerDeviceId);

        TimeSpan GetSpeakDuration(IdDto speakerDeviceId);
    }
}
