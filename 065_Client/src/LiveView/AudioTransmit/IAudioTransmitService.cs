using System;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace Client.LiveView.AudioTransmit
{
    /// <summary>
    /// What callers use of <see cref="Private.AudioTransmitService"/>: sends the microphone's audio to a device.
    /// </summary>
    public interface IAudioTransmitService
    {
        bool IsMicrophoneAvailable();

        Task TransmitAudioAsync(IdDto deviceId, Action startedAction, CancellationToken ct);
    }
}
