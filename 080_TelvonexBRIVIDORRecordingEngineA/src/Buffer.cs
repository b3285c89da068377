/*
 * Immutable chunk of received media, holding a timestamp, its media type and the raw bytes; the
 * stream recorder measures each one and pre-buffers and writes it unless it is metadata.
 */
using Telvonex.Brividor.RecordingEngineAmp.Storage;
using System;

namespace Telvonex.Brividor.RecordingEngineAmp
{
    internal class Buffer
    {
        public Buffer(double timestamp, MediaType mediaType, byte[] data)
        {
            this.Timestamp = timestamp;
            this.MediaType = mediaType;
            this.Data = data;
        }
        public double Timestamp { get; private set; }
        public MediaType MediaType { get; private set; }
        public byte[] Data { get; private set; }
    }
}
