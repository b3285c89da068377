/*
 * Describes what one encoding allows: a list of resolutions, a maximum frame rate and whether it
 * prevents audio. IsIdentical compares resolutions and frame rate only, so PreventsAudio does not
 * count.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class VideoEncodingCapabilitiesDto
    {
        public VideoEncodingCapabilitiesDto(IReadOnlyList<ImageResolutionDto> resolutions, int maxFrameRate, bool preventsAudio)
        {
            Resolutions = resolutions;
            MaxFrameRate = maxFrameRate;
            PreventsAudio = preventsAudio;
        }

        [DataMember]
        public IReadOnlyList<ImageResolutionDto> Resolutions { get; private set; }

        [DataMember]
        public int MaxFrameRate { get; private set; }

        [DataMember]
        public bool PreventsAudio { get; private set; }


        public override string ToString()
        {
            // Resolutions join through their own ToString, for example "Resolutions: 640x480,CIF;
            // MaxFrameRate: 30; PreventsAudio: False".
            return string.Format(CultureInfo.InvariantCulture, "Resolutions: " + string.Join(",",Resolutions) + 
                "; MaxFrameRate: {0}; PreventsAudio: {1}", MaxFrameRate, PreventsAudio);

        }

        /// <summary>
        /// other must not be null, because its Resolutions are read directly.
        /// </summary>
        public bool IsIdentical(VideoEncodingCapabilitiesDto other)
        {
            return HasIdenticalResolutions(other) && HasIdenticalMaxFrameRate(other);
        }

        private bool HasIdenticalMaxFrameRate(VideoEncodingCapabilitiesDto other)
        {
            return MaxFrameRate == other.MaxFrameRate;
        }

        private bool HasIdenticalResolutions(VideoEncodingCapabilitiesDto other)
        {
            // Copies both lists for indexed access; differing counts end the check early.
            var myResolutions = Resolutions.ToList();
            var otherResolutions = other.Resolutions.ToList();

            if (myResolutions.Count != otherResolutions.Count)
            {
                return false;
            }

            // Order matters: [640x480, CIF] and [CIF, 640x480] are not identical, because items
            // are compared at equal indexes through each resolution's IsIdentical.
            for (var i = 0; i < myResolutions.Count; i++)
            {
                if (!myResolutions[i].IsIdentical(otherResolutions[i]))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
