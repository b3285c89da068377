/*
 * Audio track described only by its format, with value equality: two tracks are equal exactly when
 * their AudioFormat values compare equal with ==.
 */
using ExternalApi.AcsApi.VideoSourceHandling.MediaProfiles.Dtos;
using System;

namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class AudioTrackDto
    {
        public AudioTrackDto(AudioFormatDto audioFormat)
        {
            AudioFormat = audioFormat;
        }

        public AudioFormatDto AudioFormat { get; }

        /// <summary>
        /// Hashes the same single field that Equals compares, so equal tracks hash alike.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(
            AudioFormat);

        public override bool Equals(object? obj) =>
                obj is AudioTrackDto objAudioTrack &&
                AudioFormat == objAudioTrack.AudioFormat;
    }
}
