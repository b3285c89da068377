/*
 * Builds and runs the audio transmit pipeline for one session. An AudioReceiver reads the
 * microphone, a G711Encoder turns its PCM into mu-law media frames, and a MediaFrameSerializer
 * writes those frames to the caller's output filter. A new chain and a new microphone are built on
 * every RunAsync call. RunAsync then awaits FilterChainRunner with the caller's cancellation
 * token.
 */
namespace Client.LiveView.AudioTransmit.Private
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
        /// NAudio's two-argument constructor gives 16-bit PCM. The same format instance goes to
        /// both the receiver and the encoder, so the encoder's input format matches what is
        /// captured.
        /// </summary>
        private readonly WaveFormat microphoneFormat = new WaveFormat(SampleRate, Channels);

        public async Task RunAsync(IByteWriteFilter transmitOutputFilter, CancellationToken ct, Action startedAction = null)
        {
            var chain = this.CreateFilterChain(transmitOutputFilter);
            var filterChainRunner = new FilterChainRunner(chain);

            // The started callback is optional, and its presence decides which ExecuteAsync
            // overload runs.
            if (startedAction != null)
            {
                await filterChainRunner.ExecuteAsync(startedAction, ct);
            }
            else
            {
                await filterChainRunner.ExecuteAsync(ct);
            }
        }

        private IFilterThread CreateFilterChain(IByteWriteFilter transmitOutputFilter)
        {
            var microphone = new AudioReceiver(this.microphoneFormat);            
            var outputFilter = this.GetOutputFilter(transmitOutputFilter);
            // The receiver is both the source (Start and stop handling) and the input the thread
            // reads bytes from.
            return GetByteFilterThread(microphone, microphone, outputFilter);
        }

        /// <summary>
        /// Filters are wired back to front: the encoder writes to the serializer, and the
        /// serializer writes to transmitOutputFilter. The encoder is the head of the chain.
        /// </summary>
        private IByteWriteFilter GetOutputFilter(IByteWriteFilter transmitOutputFilter)
        {
            var transmitSerializer = new MediaFrameSerializer
            {
                Output = transmitOutputFilter
            };

            var encoderFilter = new G711Encoder(this.microphoneFormat)
            {
                Output = transmitSerializer
            };

            return encoderFilter;
        }

        private static ByteFilterThread GetByteFilterThread(ISourceFilter source, IByteReadFilter input, IByteWriteFilter output)
        {
            // The byte filter thread runs above normal priority.
            return new ByteFilterThread(ThreadPriority.AboveNormal)
                {
                    Source = source,
                    Input = input,
                    Output = output
                };
        }
    }
}
