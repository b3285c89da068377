/*
 * Reads the serialized media type description returned by the parser's Connect and sets flags for
 * video, audio and metadata, plus the target frame duration. If the first 16 bytes equal the
 * header GUID, a version byte and an entry count follow; otherwise the data is treated as version
 * 0 with one entry, which is always taken to be video. Each entry is read in order and its format
 * block is passed on; from video format types the frame duration is taken at byte offset 40. A
 * version above 1 throws, and VideoAnalyser later skips frame-loss analysis when the duration
 * stays 0.
 */
using System;
using System.IO;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Streaming
{
    class MediaTypeArray
    {
        /// <summary>
        /// Header GUID that marks the layout carrying a version byte and an entry count.
        /// </summary>
        static Guid MediaTypeCalmeLixmunications = new Guid(3469643, 17740, 16398, 160, 117, 216, 186, 94, 20, 146, 200);
        public static readonly Guid MEDIATYPE_Video       = new Guid(1935960438, 0, 16, 128, 00, 00, 170, 00, 56, 155, 113);
        public static readonly Guid MEDIATYPE_Audio       = new Guid(1935963489, 0, 16, 128, 00, 00, 170, 00, 56, 155, 113);
        public static readonly Guid MEDIATYPE_Onvif_Metadata = new Guid(0xD607A0E7, 0xBE64, 0x4869, 0xB7, 0x0D, 0x46, 0xF2, 0xE0, 0x5D, 0x66, 0xD0);
        static Guid DsFormatTypeMpeg2Video  = new Guid("{e06d80e3-db46-11cf-b4d1-00805f6cbbea}");
        static Guid DsFormatTypeVideoInfo   = new Guid("{05589f80-c356-11ce-bf01-00aa0055595a}");
        static Guid DsFormatTypeVideoInfo2  = new Guid("{f72a76a0-eb0a-11d0-ace4-0000c0cc16ba}");

        public MediaTypeArray(byte[] buffer)
        {
            IsVideo = false;
            IsAudio = false;
            IsMetadata = false;
            // These defaults remain when no entry sets a flag or a duration.
            TargetFrameDuration = 0;

            ParseMediaTypes(buffer);
        }

        public bool IsVideo { get; private set; }

        public bool IsAudio { get; private set; }

        public bool IsMetadata { get; private set; }

        public double TargetFrameDuration { get; private set; }

        void ParseMediaTypes(byte[] buffer)
        {
            byte version = 0;
            byte count;

            BinaryReader reader = new BinaryReader(new MemoryStream(buffer));
            // In version 0 these 16 bytes are read here and never read again, so that entry's
            // GUIDs start at byte 16.
            Guid id = new Guid(reader.ReadBytes(16));
            if (id == MediaTypeCalmeLixmunications)
            {
                // Version 1+
                version = reader.ReadByte();
                count = reader.ReadByte();
            }
            else
            {
                // Version 0
                version = 0;
                count = 1;
            }

            // The count is one byte, so there are at most 255 entries; a count of 0 leaves every
            // default in place.
            for (UInt32 i = 0; i < count; i++)
            {
                if (version == 0)
                {
                    // Version 0 carries no major type to test, so its single entry is always taken
                    // as video.
                    IsVideo = true;

                    Guid majorType = new Guid(reader.ReadBytes(16));
                    Guid subType = new Guid(reader.ReadBytes(16));

                    int formatSize = reader.ReadInt32();
                    if (formatSize > 0)
                    {
                        byte[] format = reader.ReadBytes(formatSize);
                        // In version 0 the subtype GUID is passed as the format type, so a
                        // duration is found only when it equals one of the three format GUIDs.
                        ParseFormatType(format, subType);

                        // After a format block 3 bytes are skipped, and with no format 4 are
                        // skipped; for example a formatSize of 88 moves the reader forward 88 + 3
                        // = 91 bytes.
                        reader.ReadBytes(3); // Skip padding
                    }
                    else
                    {
                        reader.ReadBytes(4);
                    }
                }
                else if (version == 1)
                {
                    Guid majorType = new Guid(reader.ReadBytes(16));
                    ParseMajorType(majorType);

                    Guid subType = new Guid(reader.ReadBytes(16));
                    // These three values are read only to step the reader to the format type GUID.
                    int fixedSampleSize = reader.ReadInt32();
                    int temporalCompression = reader.ReadInt32();
                    int sampleSize = reader.ReadInt32();

                    Guid formatType = new Guid(reader.ReadBytes(16));

                    int formatSize = reader.ReadInt32();
                    if (formatSize > 0)
                    {
                        byte[] format = reader.ReadBytes(formatSize);
                        ParseFormatType(format, formatType);

                        reader.ReadBytes(3); // Skip padding
                    }
                    else
                    {
                        reader.ReadBytes(4);
                    }
                }
                else
                {
                    // Thrown out of the constructor, so Open fails for a version the reader does
                    // not handle.
                    throw new Exception("Unsupported AMP file version");
                }
            }
        }

        void ParseFormatType(byte[] formatData, Guid formatType)
        {
            if ((formatType == DsFormatTypeMpeg2Video) || (formatType == DsFormatTypeVideoInfo2) || (formatType == DsFormatTypeVideoInfo))
            {
                // Bytes 40 to 47 read as an Int64 and divided by 1e7 give seconds; for example
                // 400000 gives 0.04. A format block shorter than 48 bytes makes BitConverter
                // throw.
                TargetFrameDuration = BitConverter.ToInt64(formatData, 40) / 1e7;
            }
        }

        /// <summary>
        /// Every entry can set its own flag, so a stream with video and audio sets both; unknown
        /// major types set nothing.
        /// </summary>
        void ParseMajorType(Guid majorType)
        {
            if (majorType == MEDIATYPE_Video)
            {
                IsVideo = true;
            }
            else if (majorType == MEDIATYPE_Audio)
            {
                IsAudio = true;
            }
            else if (majorType == MEDIATYPE_Onvif_Metadata)
            {
                IsMetadata = true;
            }
        }
    }
}
