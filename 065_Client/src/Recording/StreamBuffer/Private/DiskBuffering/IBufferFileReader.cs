/*
 * Reader for one BufferFile that starts, stops and disposes, and reads next, previous, header or
 * position-specific MediaFrame data.
 */
using System;
using System.Collections.Generic;
using Telvonex.MediaStreaming;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IBufferFileReader
    {
        BufferFile BufferFile { get; }

        void Start();
        void Stop();

        MediaFrame ReadNextFrame();
        MediaFrame ReadPreviousFrame();
        IList<MediaFrame> ReadFrame(DateTime position);
        IList<MediaFrame> ReadHeaderFrames();
        void Dispose();
    }
}
