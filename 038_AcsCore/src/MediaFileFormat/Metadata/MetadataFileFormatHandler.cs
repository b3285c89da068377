/*
 * Serializes single metadata frames to and from a binary stream in a fixed layout: a format tag,
 * the sync-point flag, the start time from DateTime.ToBinary, a data length and the raw data.
 * Reading dispatches on a version number the caller supplies, and only 0 is accepted, matching
 * CurrentVersion. Reads reject a wrong format tag, an unparsable time, an oversized length or a
 * truncated payload, and I/O failures are wrapped in media exceptions.
 */
using System;
using System.IO;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
namespace AcsCore.MediaFileFormat.Metadata
{
    public static class MetadataFileFormatHandler
    {
        public const string DefaultFileNameSuffix = ".acsmd";

        public static uint CurrentVersion => 0;

        public static int WriteMetadataFrame(MediaFrame frame, BinaryWriter writer)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(frame, nameof(frame));
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(writer, nameof(writer));

            try
            {
                // Field order here must match ReadVersion0 exactly, since the reader has no field
                // markers and consumes values in sequence.
                writer.Write((uint)MajorFormat.Metadata);
                writer.Write(frame.IsSyncPoint);
                writer.Write(frame.StartTime.ToBinary());
                // BinaryWriter.Write(byte[]) adds no length prefix, so the length is written first
                // to tell the reader how many bytes follow.
                writer.Write(frame.Data.Length);
                writer.Write(frame.GetData());
            }
            catch (IOException ex)
            {
                throw new WriteMediaException("Could not write media frame to file format.", ex);
            }

            // Mirrors the fields written: with a 4-byte format tag, 100 data bytes give 4 + 1 + 8
            // + 4 + 100 = 117.
            var bytes = sizeof(MajorFormat) + sizeof(bool) + sizeof(long) + sizeof(uint) + frame.Data.Length;

            return (int)bytes;
        }

        public static MediaFrame ReadMetadataFrame(BinaryReader reader, uint version)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(reader);

            if (version == 0)
            {
                return ReadVersion0(reader);
            }

            throw new UnsupportedVersionMediaException($"Reading from metadata file version {version} is not supported.");
        }

        private static MediaFrame ReadVersion0(BinaryReader reader)
        {
            uint dataLength;

            try
            {
                var majorFormat = (MajorFormat)reader.ReadUInt32();
                CheckMajorFormat(majorFormat);

                var keyFrame = reader.ReadBoolean();

                DateTime time;
                try
                {
                    time = DateTime.FromBinary(reader.ReadInt64());
                }
                catch (ArgumentException ex)
                {
                    throw new ParseMediaException("Found invalid time stamp.", ex);
                }

                dataLength = reader.ReadUInt32();

                // Checked before the cast and read, so a corrupt header cannot ask for more than
                // 10 MB or wrap to a negative int.
                if (dataLength > MaxAllowedFrameSize)
                {
                    throw new ParseMediaException($"Found invalid data length: {dataLength}");
                }

                // At end of stream ReadBytes returns fewer bytes instead of throwing, and
                // ThrowIfIncorrectDataLength catches that after the frame is built.
                var data = reader.ReadBytes((int)dataLength);

                var frame = new MediaFrame(majorFormat, MediaStreaming.FrameTypeConverter.GetFrameType(keyFrame), false, time, data);
                ThrowIfIncorrectDataLength(frame, dataLength);
                return frame;
            }
            catch (IOException ex)
            {
                throw new ParseMediaException("Could not read media frame from file format.", ex);
            }
        }

        private static void CheckMajorFormat(MajorFormat majorFormat)
        {
            if (majorFormat != MajorFormat.Metadata)
            {
                throw new ParseMediaException($"Invalid MajorFormat found: {majorFormat}");
            }
        }

        private static void ThrowIfIncorrectDataLength(MediaFrame frame, uint dataLength)
        {
            if (frame.Data.Length < dataLength)
            {
                throw new ParseMediaException(
                    $"Requested reading {dataLength} bytes frame data. " +
                    $"Result was {frame.Data.Length} bytes.");
            }
        }

        private const int MaxAllowedFrameSize = 10485760; //10 mb
    }
}
