using System;

namespace Telvonex.MediaEngine
{
    public class GraphErrorArgs : EventArgs
    {
        /// <summary>
        /// eventCode is stored as passed, so values outside the named GraphEventCode members can
        /// still arrive here.
        /// </summary>
        public GraphErrorArgs(GraphEventCode eventCode, int errorCode)
        {
            this.eventCode = eventCode;
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Error code associated with DirectShow error.
        /// Possible values (from DirectShow headers): EC_ERRORABORT, EC_STREAM_ERROR_STOPPED, EC_STREAM_ERROR_STILLPLAYING
        /// </summary>
        public GraphEventCode EventCode => eventCode;

        /// <summary>
        /// The associated HRESULT
        /// </summary>
        public int ErrorCode => errorCode;


        /// <summary>
        /// Set only in the constructor, so the arguments stay fixed once raised.
        /// </summary>
        GraphEventCode eventCode;
        int errorCode;
    }
}
