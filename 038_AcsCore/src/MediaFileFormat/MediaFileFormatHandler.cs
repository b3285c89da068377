/*
 * Converts media frames to and from a fixed binary record. Writing always produces the layout that
 * ReadVersion2 and ReadVersion3 expect: major format, sync flag, start time, checksum signature,
 * data length, then the data. Reading dispatches on a version number supplied by the caller.
 * Versions 0 and 1 carry no signature, while versions 2 and 3 also validate the major format and
 * verify the signature. For versions 0 to 2, audio frames can have a leading AAC header stripped.
 * The reader is never repositioned, so the caller must place it at the start of a record.
 */
using System;
using System.Globalization;
using System.IO;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// The handler for the ACS media file format.
    /// </summary>
    public static class MediaFileFormatHandler
    {
        /// <summary>
        /// Number of leading bytes that RemoveAacAuHeaderIfNecessary drops from audio frames read
        /// from version 0 to 2 records. Audio frames shorter than this are rejected rather than
        /// returned empty.
        /// </summary>
        private const int AacHbrAuHeaderLength = 4;

        /// <summary>
        /// The current version of the format.
        /// </summary>
        /// <remarks>
        /// Version 2 I/O is more resilient to corruption than version 1.
        /// Version 2 files must have a digital signature.
        /// </remarks>
        public static readonly uint CurrentVersion = 3U;

        /// <summary>
        /// The default file name suffix.
        /// </summary>
        public static readonly string DefaultFileNameSuffix = ".acsm";

        /// <summary>
        /// The same cap is enforced when writing and when reading, so a corrupt length field cannot
        /// make the reader allocate an arbitrarily large buffer.
        /// </summary>
        private static readonly int MaxAllowedFrameSize = 104857600; // 100 MB

        /// <summary>
        /// Writes to the media file using the current version.
        /// </summary>
        /// <param name="frame">The frame. Cannot be null.</param>
        /// <param name="writer">The writer. Cannot be null.</param>
        /// <returns>The number of bytes written.</returns>
        public static int WriteMediaFrame(MediaFrame frame, BinaryWriter writer)
        {
            Parameter.RequiresNotNull(frame, "frame");
            Parameter.RequiresNotNull(writer, "writer");

            // The size is checked before anything is written, so an oversized frame leaves the
            // writer's stream unchanged.
            ThrowIfWriteMoreThanAllowedFrameSize(frame);

            try
            {
                // The field order and widths here must match ReadVersion2 and ReadVersion3
                // exactly, because those readers consume the fields positionally with no markers.
                writer.Write((uint)frame.MajorFormat);
                writer.Write(frame.IsSyncPoint);
                // ToBinary keeps the DateTime kind alongside the ticks, and the readers restore it
                // with DateTime.FromBinary.
                writer.Write(frame.StartTime.ToBinary());

                // Write a digital signature.
                uint digitalSignature = SimpleChecksumDigitalSignature.CalculateDigitalSignature(frame);
                writer.Write(digitalSignature);

                // The length is written as a signed int, but the version 2 and 3 readers read it
                // as uint. These are the same four bytes, and the size check above keeps the value
                // non-negative.
                writer.Write(frame.GetData().Length);
                writer.Write(frame.GetData());
            }
            catch (IOException ex)
            {
                throw new MediaException("Could not write media frame to file format.", ex);
            }

            // The header is 4 bytes for the format, 1 for the bool, 8 for the time, 4 for the
            // signature and 4 for the length, which makes 21. A 1000-byte payload therefore
            // returns 1021. Only IOException is wrapped; other exceptions propagate unchanged.
            return (21 + frame.GetData().Length);
        }

        /// <summary>
        /// Reads a media frame from a media file with the specified version. 
        /// </summary>
        /// <param name="reader">The reader. Cannot be null.</param>
        /// <param name="version">The version.</param>
        /// <returns>The frame in the stream.</returns>
        /// <remarks>Note that no checking will be made to check that the
        /// reader is positioned at the correct position. It is up to the
        /// using context to position the reader correctly.
        /// </remarks>
        public static MediaFrame ReadMediaFrame(BinaryReader reader, uint version)
        {
            // This overload never strips an AAC header.
            return ReadMediaFrame(reader, version, false);
        }

        /// <summary>
        /// Reads a media frame from a media file with the specified version. 
        /// </summary>
        /// <param name="reader">The reader. Cannot be null.</param>
        /// <param name="version">The version.</param>
        /// <param name="isAudioFormatAac">True if the audio format is AAC.</param>
        /// <returns>The frame in the stream.</returns>
        /// <remarks>Note that no checking will be made to check that the
        /// reader is positioned at the correct position. It is up to the
        /// using context to position the reader correctly.
        /// </remarks>
        public static MediaFrame ReadMediaFrame(BinaryReader reader, uint version, bool isAudioFormatAac)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Any version outside 0 to 3 raises UnsupportedVersionException.
            switch (version)
            {
                case 0:
                    return ReadVersion0(reader, isAudioFormatAac);
                case 1:
                    return ReadVersion1(reader, isAudioFormatAac);
                case 2:
                    return ReadVersion2(reader, isAudioFormatAac);
                case 3:
                    // Version 3 records are returned exactly as read, so isAudioFormatAac has no
                    // effect for them.
                    return ReadVersion3(reader);
                default:
                    string message = string.Format(CultureInfo.InvariantCulture, "Reading from media file version {0} is not supported.", version);
                    throw new UnsupportedVersionException(message);
            }
        }

        private static MediaFrame ReadVersion0(BinaryReader reader, bool isAudioFormatAac)
        {
            int dataLengthToRead;
            MediaFrame mediaFrame;
            try
            {
                MajorFormat majorFormat = (MajorFormat)reader.ReadUInt32();
                // Version 0 records carry an extra four-byte field between the format and the sync
                // flag, which is read and discarded so the following fields line up.
                reader.ReadUInt32();
                bool isSyncPoint = reader.ReadBoolean();
                DateTime startTime = DateTime.FromBinary(reader.ReadInt64());
                dataLengthToRead = reader.ReadInt32();
                ThrowIfInvalidDataLength(dataLengthToRead);
                // BinaryReader.ReadBytes returns fewer bytes at end of stream instead of throwing.
                // For that reason, a truncated record is detected by the length comparison after
                // the try block.
                byte[] frameData = reader.ReadBytes(dataLengthToRead);
                mediaFrame = new MediaFrame(majorFormat, isSyncPoint, false, startTime, frameData);
            }
            catch (IOException ex)
            {
                throw new MediaException("Could not read media frame from file format.", ex);
            }

            if (mediaFrame.GetData().Length < dataLengthToRead)
            {
                throw new MediaException("Requested reading {0} bytes. Result was {1} bytes.", dataLengthToRead, mediaFrame.GetData().Length);
            }

            return RemoveAacAuHeaderIfNecessary(mediaFrame, isAudioFormatAac);
        }

        /// <summary>
        /// The same as version 0 but without the discarded field, giving a 17-byte header before
        /// the data.
        /// </summary>
        private static MediaFrame ReadVersion1(BinaryReader reader, bool isAudioFormatAac)
        {
            int dataLengthToRead;
            MediaFrame mediaFrame;
            try
            {
                MajorFormat majorFormat = (MajorFormat)reader.ReadUInt32();
                bool isSyncPoint = reader.ReadBoolean();
                DateTime startTime = DateTime.FromBinary(reader.ReadInt64());
                dataLengthToRead = reader.ReadInt32();
                ThrowIfInvalidDataLength(dataLengthToRead);
                byte[] frameData = reader.ReadBytes(dataLengthToRead);
                mediaFrame = new MediaFrame(majorFormat, isSyncPoint, false, startTime, frameData);
            }
            catch (IOException ex)
            {
                throw new MediaException("Could not read media frame from file format.", ex);
            }

            if (mediaFrame.GetData().Length < dataLengthToRead)
            {
                throw new MediaException("Requested reading {0} bytes. Result was {1} bytes.", dataLengthToRead, mediaFrame.GetData().Length);
            }

            return RemoveAacAuHeaderIfNecessary(mediaFrame, isAudioFormatAac);
        }

        private static MediaFrame ReadVersion2(BinaryReader reader, bool isAudioFormatAac)
        {
            uint digitalSignature, dataLength;
            MediaFrame mediaFrame;
            try
            {
                MajorFormat majorFormat = (MajorFormat)reader.ReadUInt32();
                // The format is validated right after it is read, so garbage input fails before
                // the remaining fields and the data are consumed.
                CheckMajorFormat(majorFormat);

                bool isSyncPoint = reader.ReadBoolean();

                DateTime startTime;
                // DateTime.FromBinary throws ArgumentException for out-of-range tick values. This
                // is converted so callers only need to handle MediaException for corrupt records.
                try
                {
                    startTime = DateTime.FromBinary(reader.ReadInt64());
                }
                catch (ArgumentException ex)
                {
                    throw new MediaException("Found invalid time stamp.", ex);
                }

                digitalSignature = reader.ReadUInt32();
                // Because the length is read as unsigned, a value that would be negative as an int
                // shows up as a huge number and fails the cap check. For example, -1 reads as
                // 4294967295, which is greater than 104857600.
                dataLength = reader.ReadUInt32();

                if (dataLength > MaxAllowedFrameSize)
                {
                    throw new MediaException("Found invalid data length: {0}", dataLength);
                }

                // The cast cannot overflow because dataLength has just been bounded by
                // MaxAllowedFrameSize.
                byte[] frameData = reader.ReadBytes((int)dataLength);

                // A signature mismatch does not throw. The result is stored on the frame so
                // callers can decide how to treat it.
                DigitalSignatureResult dataSignatureValidity = SimpleChecksumDigitalSignature.VerifyDigitalSignature(frameData, startTime, digitalSignature);

                mediaFrame = new MediaFrame(majorFormat, isSyncPoint, false, startTime, frameData, dataSignatureValidity);
            }
            catch (IOException ex)
            {
                throw new MediaException("Could not read media frame from file format.", ex);
            }

            // This runs after the try block because a short read is not an IOException.
            ThrowIfIncorrectDataLength(mediaFrame, dataLength);

            return RemoveAacAuHeaderIfNecessary(mediaFrame, isAudioFormatAac);
        }

        /// <summary>
        /// Identical to ReadVersion2 except that no AAC header is removed.
        /// </summary>
        private static MediaFrame ReadVersion3(BinaryReader reader)
        {
            uint digitalSignature, dataLength;
            MediaFrame mediaFrame;
            try
            {
                MajorFormat majorFormat = (MajorFormat)reader.ReadUInt32();
                CheckMajorFormat(majorFormat);

                bool isSyncPoint = reader.ReadBoolean();

                DateTime startTime;
                try
                {
                    startTime = DateTime.FromBinary(reader.ReadInt64());
                }
                catch (ArgumentException ex)
                {
                    throw new MediaException("Found invalid time stamp.", ex);
                }

                digitalSignature = reader.ReadUInt32();
                dataLength = reader.ReadUInt32();

                if (dataLength > MaxAllowedFrameSize)
                {
                    throw new MediaException("Found invalid data length: {0}", dataLength);
                }

                byte[] frameData = reader.ReadBytes((int)dataLength);

                DigitalSignatureResult dataSignatureValidity = SimpleChecksumDigitalSignature.VerifyDigitalSignature(frameData, startTime, digitalSignature);

                mediaFrame = new MediaFrame(majorFormat, isSyncPoint, false, startTime, frameData, dataSignatureValidity);
            }
            catch (IOException ex)
            {
                throw new MediaException("Could not read media frame from file format.", ex);
            }

            ThrowIfIncorrectDataLength(mediaFrame, dataLength);

            return mediaFrame;
        }

        private static void CheckMajorFormat(MajorFormat majorFormat)
        {
            // Only these five formats are accepted, and any other numeric value read from the
            // stream is treated as corruption.
            if (majorFormat != MajorFormat.H264 && majorFormat != MajorFormat.Mjpeg && majorFormat != MajorFormat.Mpeg4
                && majorFormat != MajorFormat.Audio && majorFormat != MajorFormat.ExtendedProperties)
            {
                throw new MediaException("Invalid MajorFormat found: {0}", majorFormat);
            }
        }

        private static void ThrowIfIncorrectDataLength(MediaFrame frame, uint dataLength)
        {
            if (frame.GetData().Length < dataLength)
            {
                throw new MediaException("Requested reading {0} bytes frame data. Result was {1} bytes.", dataLength, frame.GetData().Length);
            }
        }

        /// <summary>
        /// Used by the version 0 and 1 readers, where the length field is signed, so both negative
        /// and oversized values must be rejected.
        /// </summary>
        private static void ThrowIfInvalidDataLength(int dataLength)
        {
            if (dataLength < 0 || dataLength > MaxAllowedFrameSize)
            {
                throw new MediaException("Found invalid data length: {0}", dataLength);
            }
        }

        private static void ThrowIfWriteMoreThanAllowedFrameSize(MediaFrame frame)
        {
            if (frame.GetData().Length > MaxAllowedFrameSize)
            {
                throw new MediaException("Tried to write frame of size {0}. Maximum allowed size is {1}", frame.GetData().Length, MaxAllowedFrameSize);
            }
        }

        /// <summary>
        /// Only audio frames are changed, and only when the caller says the audio is AAC; every
        /// other frame is returned as is. For example, a 104-byte AAC audio frame becomes a new
        /// 100-byte frame starting at original offset 4. Its sync flag, pre-roll, start time and
        /// signature validity are carried over unchanged, so that validity still refers to the full
        /// data as read.
        /// </summary>
        private static MediaFrame RemoveAacAuHeaderIfNecessary(MediaFrame frame, bool isAudioFormatAac)
        {
            if (frame.MajorFormat == MajorFormat.Audio)
            {
                if (isAudioFormatAac)
                {
                    byte[] originalData = frame.GetData();
                    if (originalData.Length < AacHbrAuHeaderLength)
                    {
                        throw new MediaException("Found invalid AAC frame length: {0}", originalData.Length);
                    }

                    byte[] newData = new byte[originalData.Length - AacHbrAuHeaderLength];
                    Array.Copy(originalData, AacHbrAuHeaderLength, newData, 0, newData.Length);   // AAC HBR mode: Ignore AU Header
                    return new MediaFrame(frame.MajorFormat, frame.IsSyncPoint, frame.PreRoll, frame.StartTime, newData, frame.DigitalSignatureValidity);
                }
            }

            return frame;
        }
    }
}
