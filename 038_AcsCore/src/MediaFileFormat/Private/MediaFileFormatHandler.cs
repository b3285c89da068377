/*
 * Converts media frames to and from a versioned, checksummed record and reads or writes those
 * records on binary streams. On the write path, ToStoredMediaFrame stamps CurrentVersion and
 * computes a checksum, and WriteFrame then emits the layout that ReadVersion5 parses. On the read
 * path, ReadFrame picks a parser by the version the caller names, and ToMediaFrame verifies any
 * checksum and then applies repairs for older-version frames through the injected conversion
 * service. Versions 2 and 3 store a bool key-frame flag and a frame size, version 4 stores a bool
 * flag and a checksum, and version 5 stores a frame-type byte and a checksum.
 */
using System;
using System.IO;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
namespace AcsCore.MediaFileFormat.Private
{
    internal class MediaFileFormatHandler : IMediaFileFormatHandler
    {
        public MediaFileFormatVersion CurrentVersion { get; } = MediaFileFormatVersion.Version5;

        public MediaFileFormatHandler(IStoredFrameConversionService storedFrameConversionService)
        {
            this.storedFrameConversionService = storedFrameConversionService;
        }

        public MediaFrame ToMediaFrame(StoredMediaFrame storedMediaFrame, VideoEncoding videoEncoding, AudioEncoding audioEncoding)
        {
            // data starts as the stored bytes and is replaced only when the AAC header must be
            // stripped.
            var data = storedMediaFrame.Data;

            // Verification runs on the bytes as stored, before any repair or stripping; a record
            // without a checksum passes unchecked.
            ThrowIfInvalidChecksum(storedMediaFrame, data);

            // Media type frames from version 3 or earlier are rebuilt by the conversion service
            // and returned directly, so they never reach the audio check or the constructor below.
            if (storedMediaFrame.Version <= MediaFileFormatVersion.Version3 &&
                storedMediaFrame.MajorFormat == MajorFormat.MediaType)
            {
                return storedFrameConversionService.GetRepairedMediaTypeFrame(storedMediaFrame.Data);
            }

            // Only version 2 or earlier AAC audio is altered: the conversion service drops the
            // first four bytes, so a 20-byte stored payload becomes 16 bytes.
            if (storedMediaFrame.Version <= MediaFileFormatVersion.Version2 &&
                storedMediaFrame.MajorFormat == MajorFormat.Audio &&
                audioEncoding == AudioEncoding.Mpeg4Aac)
            {
                data = storedFrameConversionService.GetFrameDataWithoutAacHbrAuHeaderBytes(storedMediaFrame.Data);
            }

            return new MediaFrame(storedMediaFrame.MajorFormat, storedMediaFrame.FrameType, false, storedMediaFrame.Time, data);
        }

        public StoredMediaFrame ToStoredMediaFrame(MediaFrame frame)
        {
            // The checksum covers the frame as given, and the record is stamped with
            // CurrentVersion, so reading it back skips the older-version repairs in ToMediaFrame.
            var checksum = SimpleChecksumDigitalSignature.CalculateDigitalSignature(frame);

            return new StoredMediaFrame(CurrentVersion, frame.MajorFormat, frame.FrameType, frame.StartTime, checksum, frame.GetData());
        }

        public int WriteFrame(StoredMediaFrame frame, BinaryWriter writer)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(frame);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(writer);
            Telvonex.Core.Contracts.Parameter.Requires(frame.Checksum.HasValue);

            // Both guards run before any byte is written, so a frame that is too large or has a
            // major format other than MediaType, Video or Audio leaves the stream untouched.
            ThrowIfWriteMoreThanAllowedFrameSize(frame.Data);
            CheckMajorFormat(frame.MajorFormat);

            log.Trace("Write frame");

            try
            {
                writer.Write((uint)frame.MajorFormat);
                writer.Write((byte)frame.FrameType);
                writer.Write(frame.Time.ToBinary());
                writer.Write(frame.Checksum.Value);
                writer.Write(frame.Data.Length);
                // Write(byte[]) adds no length prefix, hence the explicit length field; the order
                // must match ReadVersion5.
                writer.Write(frame.Data);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                throw new GeneralMediaException("Could not write media frame to file format.", ex);
            }

            // Counts the checksum as uint and the length as int: with a 4-byte format tag, 100
            // data bytes give 4 + 1 + 8 + 4 + 4 + 100 = 121.
            var bytes = sizeof(MajorFormat) + sizeof(byte) + sizeof(long) + sizeof(uint) + sizeof(int) + frame.Data.Length;

            return bytes;
        }

        public StoredMediaFrame ReadFrame(BinaryReader reader, MediaFileFormatVersion version)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(reader);
            // The version comes from the caller, not the stream, so it must match how the data was
            // written; any other value throws.
            switch (version)
            {
                case MediaFileFormatVersion.Version2:
                    return ReadVersion2(reader);
                case MediaFileFormatVersion.Version3:
                    return ReadVersion3(reader);
                case MediaFileFormatVersion.Version4:
                    return ReadVersion4(reader);
                case MediaFileFormatVersion.Version5:
                    return ReadVersion5(reader);
                default:
                    throw new UnsupportedVersionMediaException($"Reading from media file version {version} is not supported.");
            }
        }

        private static StoredMediaFrame ReadVersion2(BinaryReader reader)
        {
            uint frameSize;
            uint dataLength;

            try
            {
                var majorFormat = (MajorFormat)reader.ReadUInt32();
                // Versions 3 and earlier also allow MetaData and TelvonexProperties, which
                // CheckMajorFormat rejects for version 4 and later.
                CheckMajorFormatVersion3AndEarlier(majorFormat);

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

                // Versions 2 and 3 hold a frame size where later versions hold the checksum; it is
                // read to keep the stream aligned and handed to the record.
                frameSize = reader.ReadUInt32();
                dataLength = reader.ReadUInt32();

                // Checked before the (int) cast and allocation, so a corrupt length such as
                // uint.MaxValue is rejected instead of wrapping negative.
                if (dataLength > MaxAllowedFrameSize)
                {
                    throw new ParseMediaException($"Found invalid data length: {dataLength}");
                }

                // ReadBytes returns fewer bytes at end of stream instead of throwing;
                // ThrowIfIncorrectDataLength detects the shortfall.
                var data = reader.ReadBytes((int)dataLength);

                var frame = new StoredMediaFrame(
                    MediaFileFormatVersion.Version2,
                    majorFormat,
                    MediaStreaming.FrameTypeConverter.GetFrameType(keyFrame),
                    time,
                    frameSize,
                    data);

                ThrowIfIncorrectDataLength(data, dataLength);

                return frame;
            }
            catch (IOException ex)
            {
                throw new ParseMediaException("Could not read media frame from file format.", ex);
            }
        }

        private static StoredMediaFrame ReadVersion3(BinaryReader reader)
        {
            uint frameSize;
            uint dataLength;

            try
            {
                var majorFormat = (MajorFormat)reader.ReadUInt32();
                CheckMajorFormatVersion3AndEarlier(majorFormat);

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

                frameSize = reader.ReadUInt32();
                dataLength = reader.ReadUInt32();

                if (dataLength > MaxAllowedFrameSize)
                {
                    throw new ParseMediaException($"Found invalid data length: {dataLength}");
                }

                var data = reader.ReadBytes((int)dataLength);

                var frame = new StoredMediaFrame(
                    MediaFileFormatVersion.Version3,
                    majorFormat,
                    MediaStreaming.FrameTypeConverter.GetFrameType(keyFrame),
                    time,
                    frameSize,
                    data);

                ThrowIfIncorrectDataLength(data, dataLength);

                return frame;
            }
            catch (IOException ex)
            {
                throw new ParseMediaException("Could not read media frame from file format.", ex);
            }
        }

        private static StoredMediaFrame ReadVersion4(BinaryReader reader)
        {
            uint checksum;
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
                    // From version 4 on, a bad timestamp or length raises
                    // ByteSerializationMediaException instead of ParseMediaException, so callers
                    // see different exception types per version.
                    throw new ByteSerializationMediaException("Found invalid time stamp.", ex);
                }

                checksum = reader.ReadUInt32();
                dataLength = reader.ReadUInt32();

                if (dataLength > MaxAllowedFrameSize)
                {
                    throw new ByteSerializationMediaException($"Found invalid data length: {dataLength}");
                }

                var data = reader.ReadBytes((int)dataLength);

                var frame = new StoredMediaFrame(
                    MediaFileFormatVersion.Version4,
                    majorFormat,
                    MediaStreaming.FrameTypeConverter.GetFrameType(keyFrame),
                    time,
                    checksum,
                    data);

                ThrowIfIncorrectDataLength(frame.Data, dataLength);

                return frame;
            }
            catch (IOException ex)
            {
                throw new ParseMediaException("Could not read media frame from file format.", ex);
            }
        }

        private static StoredMediaFrame ReadVersion5(BinaryReader reader)
        {
            uint checksum;
            uint dataLength;

            try
            {
                var majorFormat = (MajorFormat)reader.ReadUInt32();
                CheckMajorFormat(majorFormat);

                // Version 5 stores the frame type as a raw byte instead of a key-frame bool, so
                // CheckFrameType must reject values outside the three known types.
                var frameType = (FrameType)reader.ReadByte();
                CheckFrameType(frameType);

                DateTime time;
                try
                {
                    time = DateTime.FromBinary(reader.ReadInt64());
                }
                catch (ArgumentException ex)
                {
                    throw new ByteSerializationMediaException("Found invalid time stamp.", ex);
                }

                checksum = reader.ReadUInt32();
                dataLength = reader.ReadUInt32();

                if (dataLength > MaxAllowedFrameSize)
                {
                    throw new ByteSerializationMediaException($"Found invalid data length: {dataLength}");
                }

                var data = reader.ReadBytes((int)dataLength);

                var frame = new StoredMediaFrame(
                    MediaFileFormatVersion.Version4,
                    majorFormat,
                    frameType,
                    time,
                    checksum,
                    data);

                ThrowIfIncorrectDataLength(frame.Data, dataLength);

                return frame;
            }
            catch (IOException ex)
            {
                throw new ParseMediaException("Could not read media frame from file format.", ex);
            }
        }

        /// <summary>
        /// Used for version 4 and 5 reads and for every write, so new records are limited to these
        /// three formats.
        /// </summary>
        private static void CheckMajorFormat(MajorFormat majorFormat)
        {
            if (majorFormat != MajorFormat.MediaType &&
                majorFormat != MajorFormat.Video &&
                majorFormat != MajorFormat.Audio)
            {
                throw new GeneralMediaException($"Invalid MajorFormat found: {majorFormat}");
            }
        }

        private static void CheckFrameType(FrameType frameType)
        {
            if (frameType != FrameType.Normal &&
                frameType != FrameType.KeyFrame &&
                frameType != FrameType.SyncPoint)
            {
                throw new GeneralMediaException($"Invalid frame type found: {frameType}");
            }
        }

        private static void CheckMajorFormatVersion3AndEarlier(MajorFormat majorFormat)
        {
            if (majorFormat != MajorFormat.MediaType &&
                majorFormat != MajorFormat.MetaData &&
                majorFormat != MajorFormat.TelvonexProperties &&
                majorFormat != MajorFormat.Video &&
                majorFormat != MajorFormat.Audio)
            {
                throw new GeneralMediaException($"Invalid MajorFormat found: {majorFormat}");
            }
        }

        /// <summary>
        /// Only a short read is an error, since ReadBytes never returns more than requested.
        /// </summary>
        private static void ThrowIfIncorrectDataLength(byte[] frameData, uint dataLength)
        {
            if (frameData.Length < dataLength)
            {
                throw new ByteSerializationMediaException(
                    $"Requested reading {dataLength} bytes frame data. " +
                    $"Result was {frameData.Length} bytes.");
            }
        }

        private static void ThrowIfWriteMoreThanAllowedFrameSize(byte[] frameData)
        {
            if (frameData.Length > MaxAllowedFrameSize)
            {
                throw new ByteSerializationMediaException(
                    $"Tried to write frame of size {frameData.Length}. " +
                    $"Maximum allowed size is {MaxAllowedFrameSize}");
            }
        }

        /// <summary>
        /// Only a Corrupt result rejects the frame; any other verification result lets it through.
        /// </summary>
        private static void ThrowIfInvalidChecksum(StoredMediaFrame storedMediaFrame, byte[] data)
        {
            if (storedMediaFrame.Checksum.HasValue)
            {
                var verifyResult = SimpleChecksumDigitalSignature.VerifyDigitalSignature(
                    data,
                    storedMediaFrame.Time,
                    storedMediaFrame.Checksum.Value);

                if (verifyResult == DigitalSignatureResult.Corrupt)
                {
                    throw new GeneralMediaException("Found invalid digital signature.");
                }
            }
        }

        /// <summary>
        /// 100 × 1024 × 1024 bytes, applied to both reads and writes; the metadata handler keeps
        /// its own smaller limit.
        /// </summary>
        private static readonly int MaxAllowedFrameSize = 104857600;

        /// <summary>
        /// Supplies the repairs that ToMediaFrame applies to frames from version 3 and earlier.
        /// </summary>
        private readonly IStoredFrameConversionService storedFrameConversionService;
        private readonly ILog log = Log.Create();
    }
}
