/*
 * Captures microphone audio through NAudio and offers it to the streaming filter chain as a byte
 * source. Start creates a fresh AudioBuffer, then opens and starts a WaveInEvent device. Each
 * DataAvailable callback copies the recorded bytes into that buffer, and Read pulls the next chunk
 * back out. EndStreaming, which AbortStreaming also uses, stops and disposes the device before
 * releasing the buffer. Creating and tearing down the device both happen under syncRoot.
 */
namespace Client.LiveView.AudioTransmit.Private
{
    using System;

    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    using NAudio;
    using NAudio.Wave;

    internal class AudioReceiver : IByteReadFilter
    {
        private readonly WaveFormat microphoneFormat;

        private IWaveIn microphone;

        private AudioBuffer audioBuffer;

        private readonly object syncRoot = new object();

        public AudioReceiver(WaveFormat microphoneFormat)
        {
            this.microphoneFormat = microphoneFormat;
        }

        public void Start()
        {
            Log.Debug("Start");

            // The buffer is created before recording starts, so the first DataAvailable callback
            // already has somewhere to store its bytes.
            this.audioBuffer = new AudioBuffer();

            lock (this.syncRoot)
            {
                try
                {
                    this.microphone = GetMicrophone();
                    this.microphone.StartRecording();
                }
                catch (MmException e)
                {
                    // Device failures surface to the chain as MediaException, with the NAudio
                    // error kept as the inner exception.
                    throw new MediaException("Unable to access microphone.", e);
                }
            }
        }

        public void EndStreaming()
        {
            Log.Debug("EndStreaming");

            this.DisposeMicrophone();
            // Runs only after DisposeMicrophone has stopped the device and detached the callback.
            this.audioBuffer.Release();
        }

        public void AbortStreaming()
        {
            this.EndStreaming();
        }

        public byte[] Read()
        {
            return this.audioBuffer.TakeNext();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            // Only the parameterless Read is supported as input.
            throw new NotSupportedException();
        }

        private void OnAudioDataAvailable(object sender, WaveInEventArgs e)
        {
            Log.Trace("Adding bytes: {0}", e.BytesRecorded);

            // NAudio reuses its recording buffers, and e.Buffer can be longer than BytesRecorded,
            // so only the recorded part is copied into a new array.
            var copy = new byte[e.BytesRecorded];
            Array.Copy(e.Buffer, 0, copy, 0, e.BytesRecorded);

            this.audioBuffer.Add(copy);
        }

        private IWaveIn GetMicrophone()
        {
            // Uses three 100 ms buffers. With the 16 kHz mono 16-bit format the chain runner
            // passes in, each buffer holds 16000 × 0.1 × 2 = 3200 bytes.
            var microphoneToReturn = new WaveInEvent
                {
                    BufferMilliseconds = 100,
                    WaveFormat = this.microphoneFormat,
                    NumberOfBuffers = 3
                };

            microphoneToReturn.DataAvailable += this.OnAudioDataAvailable;
            return microphoneToReturn;
        }

        private void DisposeMicrophone()
        {
            lock (this.syncRoot)
            {
                // Returns early if recording was never started or the device was already disposed.
                if (this.microphone == null)
                {
                    return;
                }

                try
                {
                    this.microphone.StopRecording();
                }
                catch (MmException e)
                {
                    // A failed stop is only logged. The finally block still detaches the handler,
                    // disposes the device and clears the field.
                    Log.Warn("Unable to stop microphone recording.", e);
                }
                finally
                {
                    this.microphone.DataAvailable -= this.OnAudioDataAvailable;
                    this.microphone.Dispose();
                    this.microphone = null;
                }
            }
        }
    }
}
