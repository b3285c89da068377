/*
 * Holds one timestamped chunk of media bytes and its media type, set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP
{
    class Buffer
    {
        public Buffer(double timestamp, MediaType mediaType, byte[] data)
        {
            Timestamp = timestamp;
            this.MediaType = mediaType;
            Data = data;
        }

        public double Timestamp { get; private set; }

        public MediaType MediaType { get; private set; }

        public byte[] Data { get; private set; }
    }


}
