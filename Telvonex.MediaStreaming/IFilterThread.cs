using System;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A thread that pumps data from an input filter to an output filter until the input ends or the thread is
    /// interrupted (MediaFrameFilterThread for media frames, ByteFilterThread for bytes).
    /// </summary>
    public interface IFilterThread
    {
        event EventHandler Started;

        event EventHandler Stopped;

        event EventHandler ErrorOccurred;

        string ThreadName { get; set; }

        void Start();

        void Interrupt();
    }
}
