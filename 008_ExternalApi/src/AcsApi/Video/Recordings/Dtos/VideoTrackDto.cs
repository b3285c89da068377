/*
 * Video track of recorded media, holding only its encoding.
 */
using ExternalApi.AcsApi.Video.MediaProfiles.Dtos;

namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public class VideoTrackDto
    {
        public VideoTrackDto(VideoEncodingDto encoding)
        {
            Encoding = encoding;
        }

        public VideoEncodingDto Encoding { get; }
    }
}
