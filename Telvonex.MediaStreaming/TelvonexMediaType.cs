using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// The description of one track (video, audio or metadata) as carried in a media type frame.
    /// </summary>
    public class TelvonexMediaType : IEquatable<TelvonexMediaType>
    {
        public TelvonexMediaType(MajorFormat majorFormat, int encoding, Resolution resolution, double frameRate, AspectRatio pictureAspectRatio, uint sampleFrequency, uint bitrate, ushort channels, string format, byte[] codecData)
        {
            this.MajorFormat = majorFormat;
            this.Encoding = encoding;
            this.Resolution = resolution;
            this.FrameRate = frameRate;
            this.PictureAspectRatio = pictureAspectRatio;
            this.SampleFrequency = sampleFrequency;
            this.Bitrate = bitrate;
            this.Channels = channels;
            this.Format = format ?? string.Empty;
            this.CodecData = codecData ?? new byte[0];
        }

        public static TelvonexMediaType CreateVideoType(VideoEncoding encoding, Resolution resolution, double frameRate, byte[] codecData = null, AspectRatio pictureAspectRatio = null)
        {
            return new TelvonexMediaType(MajorFormat.Video, (int)encoding, resolution, frameRate, pictureAspectRatio, 0, 0, 0, null, codecData);
        }

        public static TelvonexMediaType CreateAudioType(AudioEncoding encoding, uint sampleFrequency, uint bitrate, ushort channels = 1, byte[] codecData = null)
        {
            return new TelvonexMediaType(MajorFormat.Audio, (int)encoding, default(Resolution), 0, null, sampleFrequency, bitrate, channels, null, codecData);
        }

        public MajorFormat MajorFormat { get; }

        /// <summary>A <see cref="VideoEncoding"/> or <see cref="AudioEncoding"/> value, by MajorFormat.</summary>
        public int Encoding { get; }

        public VideoEncoding VideoEncoding => this.MajorFormat == MajorFormat.Video ? (VideoEncoding)this.Encoding : VideoEncoding.None;

        public AudioEncoding AudioEncoding => this.MajorFormat == MajorFormat.Audio ? (AudioEncoding)this.Encoding : AudioEncoding.None;

        public Resolution Resolution { get; }

        /// <summary>Frames per second, 0 when unknown.</summary>
        public double FrameRate { get; }

        public AspectRatio PictureAspectRatio { get; }

        public uint SampleFrequency { get; }

        public uint Bitrate { get; }

        public ushort Channels { get; }

        public string Format { get; }

        public byte[] CodecData { get; }

        public TelvonexMediaType WithCodecData(byte[] codecData)
        {
            return new TelvonexMediaType(this.MajorFormat, this.Encoding, this.Resolution, this.FrameRate, this.PictureAspectRatio, this.SampleFrequency, this.Bitrate, this.Channels, this.Format, codecData);
        }

        internal void Write(BinaryWriter writer)
        {
            writer.Write((uint)this.MajorFormat);
            writer.Write(this.Encoding);
            writer.Write(this.Resolution.Width);
            writer.Write(this.Resolution.Height);
            writer.Write(this.FrameRate);
            writer.Write(this.PictureAspectRatio?.Width ?? 0u);
            writer.Write(this.PictureAspectRatio?.Height ?? 0u);
            writer.Write(this.SampleFrequency);
            writer.Write(this.Bitrate);
            writer.Write(this.Channels);
            writer.Write(this.Format);
            writer.Write(this.CodecData.Length);
            writer.Write(this.CodecData);
        }

        internal static TelvonexMediaType Read(BinaryReader reader)
        {
            var majorFormat = (MajorFormat)reader.ReadUInt32();
            var encoding = reader.ReadInt32();
            var resolution = new Resolution(reader.ReadUInt32(), reader.ReadUInt32());
            var frameRate = reader.ReadDouble();
            var aspectWidth = reader.ReadUInt32();
            var aspectHeight = reader.ReadUInt32();
            var sampleFrequency = reader.ReadUInt32();
            var bitrate = reader.ReadUInt32();
            var channels = reader.ReadUInt16();
            var format = reader.ReadString();
            var codecDataLength = reader.ReadInt32();
            if (codecDataLength < 0 || codecDataLength > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new InvalidDataException("Invalid codec data length in media type.");
            }

            var codecData = reader.ReadBytes(codecDataLength);
            var aspectRatio = aspectWidth == 0 || aspectHeight == 0 ? null : new AspectRatio(aspectWidth, aspectHeight);
            return new TelvonexMediaType(majorFormat, encoding, resolution, frameRate, aspectRatio, sampleFrequency, bitrate, channels, format, codecData);
        }

        public bool Equals(TelvonexMediaType other)
        {
            return !ReferenceEquals(other, null) &&
                   this.MajorFormat == other.MajorFormat &&
                   this.Encoding == other.Encoding &&
                   this.Resolution.Equals(other.Resolution) &&
                   this.FrameRate.Equals(other.FrameRate) &&
                   Equals(this.PictureAspectRatio, other.PictureAspectRatio) &&
                   this.SampleFrequency == other.SampleFrequency &&
                   this.Bitrate == other.Bitrate &&
                   this.Channels == other.Channels &&
                   this.Format == other.Format &&
                   this.CodecData.SequenceEqual(other.CodecData);
        }

        public override bool Equals(object obj) => this.Equals(obj as TelvonexMediaType);

        public override int GetHashCode() => ((int)this.MajorFormat * 397) ^ this.Encoding ^ this.Resolution.GetHashCode() ^ (int)this.SampleFrequency;

        public override string ToString()
        {
            var builder = new StringBuilder().Append(this.MajorFormat);
            switch (this.MajorFormat)
            {
                case MajorFormat.Video:
                    builder.Append(' ').Append(this.VideoEncoding).Append(' ').Append(this.Resolution);
                    break;
                case MajorFormat.Audio:
                    builder.Append(' ').Append(this.AudioEncoding).Append(' ').Append(this.SampleFrequency).Append(" Hz");
                    break;
                default:
                    builder.Append(' ').Append(this.Format);
                    break;
            }

            return builder.ToString();
        }
    }
}
