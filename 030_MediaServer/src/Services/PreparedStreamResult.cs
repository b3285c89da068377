/*
 * Holds the outcome of a stream preparation. The shorter constructors chain to the full one,
 * defaulting to no URI, a zero timeout and both invalidation flags true.
 */
using System;
using Telvonex.Core.Exceptions;
using Telvonex.Core.Logging;

namespace MediaServer.Services
{
    public class PreparedStreamResult
    {
        private readonly PreparedStreamStatus status;

        public PreparedStreamResult(PreparedStreamStatus status, StreamMode mode)
            : this(status, mode, null)
        {
        }

        public PreparedStreamResult(PreparedStreamStatus status, StreamMode mode, Uri uri)
            : this(status, mode, uri, new TimeSpan(0))
        {
        }

        public PreparedStreamResult(PreparedStreamStatus status, StreamMode mode, Uri uri, TimeSpan timeout)
            : this(status, mode, uri, timeout, true, true)
        {
        }

        /// <summary>
        /// Status is kept in a readonly field and the other values use private setters, so nothing
        /// changes after construction.
        /// </summary>
        public PreparedStreamResult(PreparedStreamStatus status, StreamMode mode, Uri uri, TimeSpan timeout, bool invalidAfterConnect, bool invalidAfterReboot)
        {
            this.status = status;
            Mode = mode;
            Uri = uri;
            Timeout = timeout;
            InvalidAfterConnect = invalidAfterConnect;
            InvalidAfterReboot = invalidAfterReboot;
        }

        public PreparedStreamStatus Status
        {
            get { return status; }
        }

        public StreamMode Mode { get; private set; }

        public Uri Uri { get; private set; }

        public TimeSpan Timeout { get; private set; }

        public bool InvalidAfterConnect { get; private set; }

        public bool InvalidAfterReboot { get; private set; }
    }
}
