/*
 * Captures mono 16 kHz microphone audio, G711-encodes it and writes the frames to a
 * caller-supplied filter. DeliverAudioFromMicrophoneAsync builds a ByteFilterThread at
 * above-normal priority, with one AudioReceiver as both its source and input. It then awaits the
 * injected runner service executing that filter with the given cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming;
using NAudio.Wave;

namespace Client.Views.AudioTransmit.Private;

internal class MicrophoneService : IMicrophoneService
{
    private const int SampleRate = 16000;
    private const int Channels = 1;

    /// <summary>
    /// The same format instance is given to both the receiver and the encoder, so the two agree on
    /// rate and channels.
    /// </summary>
    private readonly WaveFormat microphoneFormat = new WaveFormat(SampleRate, Channels);
    private readonly IFilterThreadRunnerService filterThreadRunnerService;

    public MicrophoneService(IFilterThreadRunnerService filterThreadRunnerService)
    {
        this.filterThreadRunnerService = filterThreadRunnerService;
    }

    public bool IsMicrophoneAvailable()
    {
        // Reports available when at least one wave input device is enumerated.
        return WaveInEvent.DeviceCount > 0;
    }

    public async Task DeliverAudioFromMicrophoneAsync(IWriteFilter<MediaFrame> targetFilter, Action? startedAction, CancellationToken ct)
    {
        var audioReceiver = new AudioReceiver(this.microphoneFormat);

        var filter = new ByteFilterThread(ThreadPriority.AboveNormal)
        {
            Source = audioReceiver,
            Input = audioReceiver,
            Output = new G711Encoder(this.microphoneFormat)
            {
                Output = targetFilter,
            }
        };

        // The runner overload that takes a callback is used only when the caller supplies one.
        if (startedAction != null)
        {
            await this.filterThreadRunnerService.ExecuteAsync(filter, startedAction, ct);
        }
        else
        {
            await this.filterThreadRunnerService.ExecuteAsync(filter, ct);
        }
    }
}
