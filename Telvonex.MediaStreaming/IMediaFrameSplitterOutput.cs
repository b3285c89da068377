using System;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// One output of a splitter: frames written to the splitter are read from here.
    /// </summary>
    public interface IMediaFrameSplitterOutput : IMediaFrameReadFilter, ISourceFilter, IDisposable
    {
        bool TryWrite(MediaFrame frame);

        void Disconnect();

        void Abort();
    }
}
