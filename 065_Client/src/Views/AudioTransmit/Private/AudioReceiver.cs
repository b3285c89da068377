/*
 * Captures microphone audio and exposes it as a pull source. Start opens an NAudio wave-in device
 * whose DataAvailable callbacks copy each recorded block into an AudioBuffer, and Read blocks on
 * that buffer for the next block. EndStreaming stops and detaches the device, then releases the
 * buffer so a blocked Read wakes and returns null; AbortStreaming only forwards to it. Start must
 * run before Read, because the buffer is created there.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using NAudio;
using NAudio.Wave;
using System;

namespace Client.Views.AudioTransmit.Private
{
    internal class AudioReceiver : IByteReadFilter, ISourceFilter
    {
        private readonly WaveFormat microphoneFormat;
        private readonly object syncRoot = new object();

        private IWaveIn microphone;
        private AudioBuffer audioBuffer;

        public AudioReceiver(WaveFormat microphoneFormat)
        {
            this.microphoneFormat = microphoneFormat;
        }

        public void Start()
        {
            Log.Debug("Start");
            // A new buffer is created on each Start, before recording begins, so the first
            // DataAvailable callback has somewhere to put its block.
            audioBuffer = new AudioBuffer();

            lock (syncRoot)
            {
                try
                {
                    microphone = GetMicrophone();
                    microphone.StartRecording();
                }
                catch (MmException e)
                {
                    // NAudio's MmException is wrapped in the streaming library's media exception
                    // type.
                    throw new GeneralMediaException("Unable to access microphone.", e);
                }
            }
        }

        public void EndStreaming()
        {
            Log.Debug("EndStreaming");
            // The device is stopped and unhooked first, then the buffer is released, which wakes a
            // reader blocked in Read.
            DisposeMicrophone();
            audioBuffer?.Release();
        }

        public void AbortStreaming()
        {
            EndStreaming();
        }

        public byte[] Read()
        {
            Log.Trace("Read next audio block");
            return audioBuffer.TakeNext();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            // Only the whole-block Read above is supported by this source.
            throw new NotSupportedException();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("AudioReceiver", GetHashCode());
        }

        private void OnAudioDataAvailable(object sender, WaveInEventArgs e)
        {
            Log.Trace("Adding bytes: {0}", e.BytesRecorded);
            // e.Buffer can be longer than the recorded data, so only the first BytesRecorded bytes
            // are copied into a new array that the buffer then owns.
            var audioData = new byte[e.BytesRecorded];
            Array.Copy(e.Buffer, 0, audioData, 0, e.BytesRecorded);
            audioBuffer.Add(audioData);
        }

        private IWaveIn GetMicrophone()
        {
            var waveIn = new WaveInEvent
                         {
                             BufferMilliseconds = 100,
                             WaveFormat = microphoneFormat,
                             NumberOfBuffers = 3
                         };

            waveIn.DataAvailable += OnAudioDataAvailable;

            return waveIn;
        }

        private void DisposeMicrophone()
        {
            lock (syncRoot)
            {
                if (microphone == null)
                {
                    return;
                }

                try
                {
                    microphone.StopRecording();
                }
                catch (MmException e)
                {
                    Log.Warn("Unable to stop microphone recording.", e);
                }
                finally
                {
                    // These run even if StopRecording throws, so the handler is always detached
                    // and the field cleared; a second call then returns early.
                    microphone.DataAvailable -= OnAudioDataAvailable;
                    microphone.Dispose();
                    microphone = null;
                }
            }
        }
    }
}
