using System.Linq;
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// Summary of an audio encoder configuration together with how many profiles share it.
    /// </summary>
    public class AudioEncoderConfigurationInfo
    {
        /// <summary>
        /// Constructs an AudioEncoderConfigurationInfo from components
        /// </summary>
        /// <param name="id">The configuration ID</param>
        /// <param name="useCount">The use count</param>
        /// <param name="audioEncoding">The audio encoding</param>
        public AudioEncoderConfigurationInfo(AudioEncoderConfigurationId id, int useCount, AudioEncoding audioEncoding)
        {
            Id = id;
            UseCount = useCount;
            AudioEncoding = audioEncoding;
        }

        /// <summary>
        /// Gets the audio encoder ID
        /// </summary>
        public AudioEncoderConfigurationId Id { get; private set; }

        /// <summary>
        /// Gets the count of how many profiles use this audio encoder configuration 
        /// </summary>
        public int UseCount { get; private set; }

        /// <summary>
        /// Gets the audio encoding of this configuration.
        /// </summary>
        public AudioEncoding AudioEncoding { get; private set; }

        /// <summary>
        /// Shows the id and encoding only; the use count is left out of the text.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}", Id, AudioEncoding);
        }
    }
}
