/*
 * Converts each chunk of microphone PCM to G.711 mu-law and forwards it as an audio MediaFrame.
 * Start builds a stream pipeline: raw bytes go into encoderBufferStream, which a
 * RawSourceWaveStream reads in the microphone format, and a WaveFormatConversionStream converts
 * that to 16 kHz mono mu-law. For each chunk, Encode writes the bytes, rewinds, drains the
 * converter into encodedBufferStream, copies the result and empties both memory streams. Start
 * must run before Write. Stop disposes the streams and then stops Output.
 */
namespace Client.LiveView.AudioTransmit.Private
{
    using System;
    using System.IO;

    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    using NAudio.Wave;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "The streams are disposed when the filter chain is stopped.")]
    internal class G711Encoder : IByteWriteFilter
    {
        private const int SampleRate = 16000;

        private const int Channels = 1;

        private readonly WaveFormat microphoneFormat;

        private MemoryStream encoderBufferStream;

        private RawSourceWaveStream waveStream;

        private WaveFormatConversionStream conversionStream;

        private MemoryStream encodedBufferStream;

        /// <summary>
        /// Mu-law uses 8 bits per sample, so a 3200-byte chunk of 16-bit PCM at 16 kHz becomes 1600
        /// encoded bytes.
        /// </summary>
        private readonly WaveFormat g711Format = WaveFormat.CreateMuLawFormat(SampleRate, Channels);

        public G711Encoder(WaveFormat microphoneFormat)
        {
            this.microphoneFormat = microphoneFormat;
        }

        public IMediaFrameWriteFilter Output { get; set; }

        public void Start()
        {
            this.encoderBufferStream = new MemoryStream();
            this.waveStream = new RawSourceWaveStream(this.encoderBufferStream, this.microphoneFormat);
            this.conversionStream = new WaveFormatConversionStream(this.g711Format, this.waveStream);
            this.encodedBufferStream = new MemoryStream();

            Log.Debug("Start");
            // Downstream is started only after this filter's streams exist, so frames can be
            // written as soon as Output is running.
            this.Output.Start();
        }

        public void Stop()
        {
            Log.Debug("Stop");
            this.conversionStream.Dispose();
            this.waveStream.Dispose();
            this.encoderBufferStream.Dispose();
            this.encodedBufferStream.Dispose();

            // Output is stopped after this filter's own streams are disposed.
            this.Output.Stop();
        }

        public void Write(byte[] data)
        {
            // Encodes the whole array.
            this.Write(data, data.Length);
        }

        public void Write(byte[] data, int dataSize)
        {
            var encodedData = this.Encode(data, dataSize);
            // Each frame is stamped with the UTC time at which it was encoded.
            var encodedFrame = new MediaFrame(MajorFormat.Audio, true, false, DateTime.UtcNow, encodedData);
            this.Output.Write(encodedFrame);
        }

        private byte[] Encode(byte[] data, int dataSize)
        {
            // Write the data to the microphoneBuffer to be converted
            this.encoderBufferStream.Write(data, 0, dataSize);
            // Rewinds so the converter reads the chunk that was just written from its first byte.
            this.encoderBufferStream.Position = 0;

            // Copies everything the converter produces for this chunk into the output stream.
            this.conversionStream.CopyTo(this.encodedBufferStream);

            // Generate a copy of the encoded stream
            var encodedData = this.encodedBufferStream.ToArray();

            // Setup the streams to read from the beginning of the stream and making the rest of the stream disappear
            this.ResetBufferStreams();

            return encodedData;
        }

        /// <summary>
        /// Setting the length to zero drops the previous chunk. Without it, the next Encode would
        /// convert old bytes again, and ToArray would return stale output.
        /// </summary>
        private void ResetBufferStreams()
        {
            this.encoderBufferStream.Position = 0;
            this.encoderBufferStream.SetLength(0);
            
            this.encodedBufferStream.Position = 0;
            this.encodedBufferStream.SetLength(0);
        }
    }
}
