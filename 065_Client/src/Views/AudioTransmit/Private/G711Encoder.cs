/*
 * Encodes raw microphone PCM into G.711 mu-law at 16 kHz mono and forwards each encoded block
 * downstream as an audio MediaFrame. Start builds the pipeline: a memory stream read as a raw wave
 * stream in the microphone format, feeding a format conversion stream. Start must precede Write.
 * Stop disposes the pipeline and stops the output. Each Write converts one block synchronously and
 * sends one frame stamped with the current UTC time.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using NAudio.Wave;
using System;
using System.IO;

namespace Client.Views.AudioTransmit.Private
{
    internal class G711Encoder : IByteWriteFilter
    {
        private const int SampleRate = 16000;
        private const int Channels = 1;

        private readonly WaveFormat microphoneFormat;
        /// <summary>
        /// Mu-law stores one byte per sample, so 16000 Hz mono comes to 16000 encoded bytes per
        /// second of audio.
        /// </summary>
        private readonly WaveFormat g711Format = WaveFormat.CreateMuLawFormat(SampleRate, Channels);

        private MemoryStream encoderBufferStream;
        private RawSourceWaveStream waveStream;
        private WaveFormatConversionStream conversionStream;
        private MemoryStream encodedBufferStream;

        public G711Encoder(WaveFormat microphoneFormat)
        {
            this.microphoneFormat = microphoneFormat;
        }

        public IWriteFilter<MediaFrame> Output { get; set; }

        public void Start()
        {
            encoderBufferStream = new MemoryStream();
            waveStream = new RawSourceWaveStream(encoderBufferStream, microphoneFormat);
            conversionStream = new WaveFormatConversionStream(g711Format, waveStream);
            encodedBufferStream = new MemoryStream();
            Log.Debug("Start");

            Output.Start();
        }

        public void Stop()
        {
            Log.Debug("Stop");
            // The converter is disposed before the wave stream it reads from, and that before its
            // backing memory stream.
            conversionStream.Dispose();
            waveStream.Dispose();
            encoderBufferStream.Dispose();
            encodedBufferStream.Dispose();

            Output.Stop();
        }

        public void Write(byte[] data)
        {
            // Encodes the whole array.
            Write(data, data.Length);
        }

        public void Write(byte[] data, int dataSize)
        {
            var encodedData = Encode(data, dataSize);

            var mediaFrame = new MediaFrame(MajorFormat.Audio,
                FrameType.Audio,
                false,
                DateTime.UtcNow,
                encodedData);

            Output.Write(mediaFrame);
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("G711Encoder",
                                  GetHashCode(),
                                  Output.GetFilterInfo());
        }

        private byte[] Encode(byte[] data, int dataSize)
        {
            // The block is written into the emptied input stream, which is then rewound, so the
            // converter reads exactly this block; CopyTo collects everything the converter
            // produces.
            encoderBufferStream.Write(data, 0, dataSize);
            encoderBufferStream.Position = 0;

            conversionStream.CopyTo(encodedBufferStream);

            var encodedData = encodedBufferStream.ToArray();
            // Both streams are emptied so the next block is not mixed with this one's input or
            // output bytes.
            ResetBufferStreams();

            return encodedData;
        }

        private void ResetBufferStreams()
        {
            encoderBufferStream.Position = 0;
            encoderBufferStream.SetLength(0);

            encodedBufferStream.Position = 0;
            encodedBufferStream.SetLength(0);
        }
    }
}
