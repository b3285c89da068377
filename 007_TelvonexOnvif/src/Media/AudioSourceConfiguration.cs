using System.Linq;
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// Pairs an audio source configuration token with the audio source it reads from.
    /// </summary>
    public class AudioSourceConfiguration
    {
        /// <summary>
        /// Constructs an AudioSourceConfiguration from components
        /// </summary>
        /// <param name="id">The configuration ID</param>
        /// <param name="audioSource">The audio source</param>
        public AudioSourceConfiguration(AudioSourceConfigurationId id, AudioSourceId audioSource)
        {
            Id = id;
            AudioSource = audioSource;
        }

        /// <summary>
        /// Gets the token of the audio source configuration
        /// </summary>
        public AudioSourceConfigurationId Id { get; private set; }

        /// <summary>
        /// Gets the reference token of the audio source
        /// </summary>
        public AudioSourceId AudioSource { get; private set; }

        /// <summary>
        /// Example text: Audio source configuration "A1" for Audio source "S1".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} for {1}", Id, AudioSource);
        }
    }
}
