/*
 * Captures microphone audio and pushes it through a filter thread until the token cancels. An
 * AudioReceiver in 16 kHz mono format is both the source and the read filter. Its bytes go to a
 * G711Encoder, whose Output is a MediaFrameSerializer, which writes to the caller's
 * transmitOutputFilter. RunAsync builds a new chain on every call and lets a FilterChainRunner
 * execute it.
 */
namespace Client.Views.AudioTransmit.Private
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.MediaStreaming;

    using NAudio.Wave;

    internal class AudioTransmitChainRunner : IAudioTransmitChainRunner
    {
        private const int SampleRate = 16000;

        private const int Channels = 1;

        /// <summary>
        /// One format instance is shared by the receiver and the encoder, so captured bytes match
        /// what the encoder is told to expect. NAudio's two-argument WaveFormat describes 16-bit
        /// PCM.
        /// </summary>
        private readonly WaveFormat microphoneFormat = new WaveFormat(SampleRate, Channels);

        public async Task RunAsync(IByteWriteFilter transmitOutputFilter, CancellationToken ct, Action startedAction = null)
        {
            var filterThread = this.CreateFilterChain(transmitOutputFilter);
            var runner = new FilterChainRunner(filterThread);

            if (startedAction != null)
            {
                // The returned task completes when the runner's execution completes, and
                // startedAction is only handed on when the caller supplied one.
                await runner.ExecuteAsync(startedAction, ct);
            }
            else
            {
                await runner.ExecuteAsync(ct);
            }
        }

        private IFilterThread CreateFilterChain(IByteWriteFilter transmitOutputFilter)
        {
            var microphoneReceiver = new AudioReceiver(this.microphoneFormat);
            IByteWriteFilter outputFilter = this.GetOutputFilter(transmitOutputFilter);

            return GetByteFilterThread(microphoneReceiver, microphoneReceiver, outputFilter);
        }

        private IByteWriteFilter GetOutputFilter(IByteWriteFilter transmitOutputFilter)
        {
            var mediaWriteFilter = new MediaFrameSerializer { Output = transmitOutputFilter };
            // The chain is built from the output end backwards, so encoded data passes through the
            // serializer before reaching transmitOutputFilter.
            return new G711Encoder(this.microphoneFormat) { Output = mediaWriteFilter };
        }

        private static ByteFilterThread GetByteFilterThread(ISourceFilter source, IByteReadFilter input, IByteWriteFilter output)
        {
            const ThreadPriority DataThreadPriority = ThreadPriority.AboveNormal;
            return new ByteFilterThread(DataThreadPriority) { Source = source, Input = input, Output = output };
        }
    }
}
