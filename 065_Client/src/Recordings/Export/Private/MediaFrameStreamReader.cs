using System;

using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Client.Recordings.Export.Private
{
    /// <summary>
    /// Reads the media frames of a recording content stream. Each frame comes as the product's media frame record
    /// (as in its media files, version 3): format (uint), sync point (bool), start time (DateTime.ToBinary, long),
    /// checksum (uint), data length (int), then the data; little-endian. The stream ending between two frames ends
    /// the read with an end-of-stream frame; ending inside a frame throws.
    /// </summary>
    public class MediaFrameStreamReader : IMediaFrameReadFilter
    {
        private const uint HeaderLength = 21;

        private IDataSpanReadFilter input;

        public IDataSpanReadFilter Input
        {
            get => input;
            set
            {
                Parameter.RequiresNotNull(value);
                input = value;
            }
        }

        public void Start()
        {
            Asserter.Requires(input != null, "Missing input filter.");
            input.Start();
        }

        public MediaFrame Read()
        {
            byte[] header;
            try
            {
                header = input.Read(HeaderLength).ToByteArray();
            }
            catch (EndOfMediaException)
            {
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfMedia);
            }

            var majorFormat = (MajorFormat)BitConverter.ToUInt32(header, 0);
            var isSyncPoint = header[4] != 0;
            var startTime = DateTime.FromBinary(BitConverter.ToInt64(header, 5));
            var dataLength = BitConverter.ToInt32(header, 17);
            if (dataLength < 0)
            {
                throw new MediaException($"Found invalid frame length {dataLength}.");
            }

            var data = dataLength == 0 ? new DataSpan(new byte[0]) : input.Read((uint)dataLength);
            return new MediaFrame(majorFormat, isSyncPoint, false, startTime, data);
        }
    }
}
