/*
 * Audio track of recorded media, holding only its audio format.
 */
using ExternalApi.AcsApi.Video.MediaProfiles.Dtos;

namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public class AudioTrackDto
    {
        public AudioTrackDto(AudioFormatDto audioFormat)
        {
            AudioFormat = audioFormat;
        }

        public AudioFormatDto AudioFormat { get; }
    }
}
