/*
 * RenderService throws this when an element raises an event but no registered surface holds that
 * element. The four constructors are the standard exception set, including the one used for
 * deserialization.
 */
using System;
using System.Runtime.Serialization;


namespace Telvonex.MediaEngine
{
    [Serializable]
    public class VideoElementInstanceNotFoundException : Exception
    {
        public VideoElementInstanceNotFoundException() { }
        public VideoElementInstanceNotFoundException(string message) : base(message) { }
        public VideoElementInstanceNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected VideoElementInstanceNotFoundException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
