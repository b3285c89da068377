using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Telvonex.Core.DependencyInjection;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Media type frame data: a magic, a count and each track's description (see <see cref="TelvonexMediaType"/>).
    /// </summary>
    [SingleInstance]
    public class TelvonexMediaTypeService : ITelvonexMediaTypeService
    {
        private const uint Magic = 0x4D545950; // "MTYP"

        private static readonly byte[] StartCode = { 0, 0, 0, 1 };

        public MediaFrame CreateMediaTypeFrame(TelvonexMediaType mediaType)
        {
            return this.CreateMediaTypeFrame(new[] { mediaType });
        }

        public MediaFrame CreateMediaTypeFrame(IEnumerable<TelvonexMediaType> mediaTypes)
        {
            var types = mediaTypes.Where(t => t != null).ToList();
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write(Magic);
                writer.Write(types.Count);
                foreach (var type in types)
                {
                    type.Write(writer);
                }

                writer.Flush();
                return new MediaFrame(MajorFormat.MediaType, FrameType.SyncPoint, false, new DateTime(0, DateTimeKind.Utc), stream.ToArray());
            }
        }

        public IReadOnlyList<TelvonexMediaType> GetMediaTypes(MediaFrame mediaTypeFrame)
        {
            return this.GetMediaTypes(mediaTypeFrame.GetData());
        }

        public IReadOnlyList<TelvonexMediaType> GetMediaTypes(IReadOnlyList<byte> mediaTypeData)
        {
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(mediaTypeData as byte[] ?? mediaTypeData.ToArray()), Encoding.UTF8))
                {
                    if (reader.ReadUInt32() != Magic)
                    {
                        throw new ParseMediaException("Media type data has no media type header.");
                    }

                    var count = reader.ReadInt32();
                    if (count < 0 || count > 64)
                    {
                        throw new ParseMediaException($"Invalid media type count: {count}");
                    }

                    var types = new List<TelvonexMediaType>(count);
                    for (var i = 0; i < count; i++)
                    {
                        types.Add(TelvonexMediaType.Read(reader));
                    }

                    return types;
                }
            }
            catch (Exception e) when (e is IOException || e is ArgumentException)
            {
                throw new ParseMediaException("Could not parse media type data.", e);
            }
        }

        public MediaInformation GetMediaInformation(MediaFrame mediaTypeFrame)
        {
            var types = this.GetMediaTypes(mediaTypeFrame);
            return new MediaInformation(this.TryGetVideoInformation(types), this.TryGetAudioInformation(types), this.TryGetApplicationDataInformation(types));
        }

        public VideoInformation GetVideoInformation(TelvonexMediaType videoType)
        {
            if (videoType.MajorFormat != MajorFormat.Video)
            {
                throw new ArgumentException("Not a video type.", nameof(videoType));
            }

            return new VideoInformation(
                videoType.VideoEncoding,
                videoType.Resolution,
                videoType.FrameRate > 0 ? videoType.FrameRate : (double?)null,
                videoType.PictureAspectRatio,
                videoType.CodecData);
        }

        public TelvonexMediaType TryGetVideoType(IEnumerable<TelvonexMediaType> mediaTypes)
        {
            return mediaTypes.FirstOrDefault(t => t.MajorFormat == MajorFormat.Video);
        }

        public TelvonexMediaType TryGetAudioType(IEnumerable<TelvonexMediaType> mediaTypes)
        {
            return mediaTypes.FirstOrDefault(t => t.MajorFormat == MajorFormat.Audio);
        }

        public VideoInformation TryGetVideoInformation(IEnumerable<TelvonexMediaType> mediaTypes)
        {
            var videoType = this.TryGetVideoType(mediaTypes);
            return videoType == null ? null : this.GetVideoInformation(videoType);
        }

        public AudioInformation TryGetAudioInformation(IEnumerable<TelvonexMediaType> mediaTypes)
        {
            var audioType = this.TryGetAudioType(mediaTypes);
            return audioType == null ? null : new AudioInformation(audioType.AudioEncoding, audioType.SampleFrequency, audioType.Bitrate, audioType.Channels, audioType.CodecData);
        }

        public ApplicationDataInformation TryGetApplicationDataInformation(IEnumerable<TelvonexMediaType> mediaTypes)
        {
            var type = mediaTypes.FirstOrDefault(t => t.MajorFormat == MajorFormat.Metadata);
            return type == null ? null : new ApplicationDataInformation(type.Format);
        }

        /// <summary>
        /// H.264/H.265 sequence headers (parameter sets) stored without Annex B start codes, as
        /// length-prefixed NAL units, are rewritten with start codes. Other types come back as they are.
        /// </summary>
        public TelvonexMediaType GetVideoTypeWithRepairedSequenceHeader(TelvonexMediaType videoType)
        {
            if (videoType.MajorFormat != MajorFormat.Video ||
                (videoType.VideoEncoding != VideoEncoding.H264 && videoType.VideoEncoding != VideoEncoding.H265) ||
                videoType.CodecData.Length < 4 ||
                HasStartCode(videoType.CodecData))
            {
                return videoType;
            }

            var repaired = new List<byte>();
            var data = videoType.CodecData;
            var position = 0;
            while (position + 4 <= data.Length)
            {
                var length = (data[position] << 24) | (data[position + 1] << 16) | (data[position + 2] << 8) | data[position + 3];
                position += 4;
                if (length <= 0 || position + length > data.Length)
                {
                    return videoType;
                }

                repaired.AddRange(StartCode);
                repaired.AddRange(data.Skip(position).Take(length));
                position += length;
            }

            return position == data.Length ? videoType.WithCodecData(repaired.ToArray()) : videoType;
        }

        private static bool HasStartCode(byte[] data)
        {
            return (data[0] == 0 && data[1] == 0 && data[2] == 1) || (data[0] == 0 && data[1] == 0 && data[2] == 0 && data[3] == 1);
        }
    }
}
