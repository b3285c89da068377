/*
 * Video track described only by its encoding, with value equality: tracks are equal when their
 * Encoding values compare equal with ==, and the hash uses that same field.
 */
using ExternalApi.AcsApi.VideoSourceHandling.MediaProfiles.Dtos;
using System;

namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class VideoTrackDto
    {
        public VideoTrackDto(VideoEncodingDto encoding)
        {
            Encoding = encoding;
        }

        public VideoEncodingDto Encoding { get; }

        public override int GetHashCode() => HashCode.Combine(
            Encoding);

        public override bool Equals(object? obj) =>
                obj is VideoTrackDto objVideoTrack &&
                Encoding == objVideoTrack.Encoding;
    }
}
