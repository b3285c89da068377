/*
 * Reads the raw frames for a requested time from a stream buffer and decodes them into a Bitmap.
 * The DirectShow decoder is created lazily from the media type carried with the first sample read,
 * is reused for later samples, and is released by Dispose.
 */
namespace Client.Recording.FrameGrabber
{
    using System;
    using System.Drawing;
    using Telvonex.MediaStreaming;
    using Client.Configuration.Cameras.ScheduledExport.Data;
    using Client.Recording.FrameGrabber.Private;
    using Client.Recording.StreamBuffer;

    public class VideoSampleGrabber : IDisposable
    {
        private RawFrameReader rawFrameReader;
        private DirectShowDecoder directShowDecoder;

        private bool isDisposed;

        public VideoSampleGrabber(IStreamBuffer buffer, RecordingViewModel recordingViewModel)
        {
            this.rawFrameReader = new RawFrameReader(buffer, recordingViewModel);
        }

        public Bitmap GetSample(DateTime position)
        {
            // Null means no frames for this position; the decoder is then left uncreated.
            var rawFrames = this.rawFrameReader.TryRead(position);
            if (rawFrames == null) 
            {
                return null;
            }
            
            return this.DecodeVideoFrames(rawFrames);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    // Free all managed resources
                    if (this.directShowDecoder != null)
                    {
                        this.directShowDecoder.Dispose();
                        this.directShowDecoder = null;
                    }

                    this.rawFrameReader = null;
                }

                // Marking the instance disposed keeps a second Dispose call from releasing again.
                isDisposed = true;
            }
        }

        private Bitmap DecodeVideoFrames(RawVideoFrameSample frames)
        {
            this.InitializeCodecIfNeeded(frames);

            var mediaFrames = frames.GetVideoFrames();
            return this.directShowDecoder.Decode(mediaFrames);
        }

        private void InitializeCodecIfNeeded(RawVideoFrameSample frames)
        {
            if (this.directShowDecoder != null) 
            {
                return;
            }

            // The media type comes from this first sample only, so later samples are decoded with
            // the decoder it creates.
            var mediaType = frames.GetMediaTypeFrame();
            var mediaTypeArray = TelvonexMediaTypeArray.Parse(mediaType.GetData());
            var videoMediaType = mediaTypeArray.VideoMediaType;

            this.directShowDecoder = new DirectShowDecoder(videoMediaType);
        }
    }
}
