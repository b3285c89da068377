/*
 * Event argument classes that carry one or two values each, set once in the constructor and
 * exposed as read-only properties: a player state, a step-canceled flag, an event code with an
 * integer error code, and a buffering flag.
 */
using System;
using System.Runtime.InteropServices;

namespace LantaRia
{
    public class GraphStateChangedEventArgs : EventArgs
    {
        VideoPlayerState state;

        public GraphStateChangedEventArgs( VideoPlayerState state )
        {
            this.state = state;
        }

        public VideoPlayerState State { get { return this.state; } }
    }

    public class GraphStepCompletedEventArgs : EventArgs
    {
        bool canceled;

        /// <summary>
        /// MarshalAs U1 only matters for calls that cross into unmanaged code, where the bool
        /// travels as a single byte; managed calls are unaffected.
        /// </summary>
        public GraphStepCompletedEventArgs( [MarshalAs( UnmanagedType.U1 )] bool canceled )
        {
            this.canceled = canceled;
        }

        public bool IsCanceled { get { return this.canceled; } }
    }

    public class GraphErrorArgs : EventArgs
    {
        GraphEventCode eventCode;
        int errorCode;

        /// <summary>
        /// Both values are stored exactly as given, with no checking or mapping.
        /// </summary>
        public GraphErrorArgs( GraphEventCode eventCode, int errorCode )
        {
            this.eventCode = eventCode;
            this.errorCode = errorCode;
        }

        public GraphEventCode EventCode { get { return eventCode; } }

        public int ErrorCode { get { return errorCode; } }
    }

    public class BufferingChangedEventArgs : EventArgs
    {
        bool isBuffering;

        public BufferingChangedEventArgs( [MarshalAs( UnmanagedType.U1 )] bool isBuffering )
        {
            this.isBuffering = isBuffering;
        }

        public bool IsBuffering { get { return this.isBuffering; } }
    }
}
