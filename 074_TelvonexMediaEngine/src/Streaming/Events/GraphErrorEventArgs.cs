/*
 * Event data for a graph error, giving the event code and its numeric error code.
 */
namespace Telvonex.MediaEngine.Streaming.Events
{
    using System;

    using Telvonex.MediaEngine.Streaming.Data;

    public class GraphErrorEventArgs : EventArgs
    {
        public GraphErrorEventArgs(GraphEventCode eventCode, int errorCode)
        {
            this.EventCode = eventCode;
            this.ErrorCode = errorCode;
        }

        public GraphEventCode EventCode { get; }

        public int ErrorCode { get; }
    }
}
