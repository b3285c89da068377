/*
 * Carries a camera's video encoding capabilities per encoding together with two audio flags, and
 * compares two such objects by value. IsIdentical rejects null first. It then requires equal
 * microphone and speaker flags, then an equal key set, and only after that compares the entry
 * stored under each key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class MediaEncodingCapabilitiesDto
    {
        /// <summary>
        /// The dictionary reference is stored as passed, not copied, so later changes by the caller
        /// show through this object. The data contract serializer fills these properties without
        /// running this constructor.
        /// </summary>
        public MediaEncodingCapabilitiesDto (IDictionary<VideoEncodingDto, VideoEncodingCapabilitiesDto> encodingCapabilities, bool hasCameraMicrophone, bool hasCameraSpeaker)
        {
            VideoEncodingCapabilities = encodingCapabilities;
            HasCameraMicrophone = hasCameraMicrophone;
            HasCameraSpeaker = hasCameraSpeaker;
        }

        [DataMember]
        public IDictionary<VideoEncodingDto, VideoEncodingCapabilitiesDto> VideoEncodingCapabilities
        {
            get;
            private set;
        }

        [DataMember]
        public bool HasCameraMicrophone
        {
            get;
            private set;
        }

        [DataMember]
        public bool HasCameraSpeaker
        {
            get;
            set;
        }

        public bool IsIdentical(MediaEncodingCapabilitiesDto other)
        {
            if (other == null)
            {
                return false;
            }

            // && short-circuits, so neither dictionary is walked when the audio flags already
            // differ.
            return HasIdenticalAudioSupport(other) && HasIdenticalVideoEncodingCapabilities(other);
        }

        private bool HasIdenticalAudioSupport(MediaEncodingCapabilitiesDto other)
        {
            return this.HasCameraMicrophone == other.HasCameraMicrophone
                   && this.HasCameraSpeaker == other.HasCameraSpeaker;
        }

        private bool HasIdenticalVideoEncodingCapabilities(MediaEncodingCapabilitiesDto other)
        {
            // Checking the key sets first keeps the indexer on other below from missing a key,
            // because every key of this is then also a key of other. Both dictionaries must be
            // non-null.
            if (!HasIdenticalVideoEncodingSupport(other))
            {
                return false;
            }

            var keys = this.VideoEncodingCapabilities.Keys;
            foreach (var key in keys)
            {
                var thisCapabilities = this.VideoEncodingCapabilities[key];
                var otherCapabilities = other.VideoEncodingCapabilities[key];

                if (!thisCapabilities.IsIdentical(otherCapabilities))
                {
                    return false;
                }
            }

            return true;
        }

        private bool HasIdenticalVideoEncodingSupport(MediaEncodingCapabilitiesDto other)
        {
            var thisKeys = this.VideoEncodingCapabilities.Keys;
            var otherKeys = other.VideoEncodingCapabilities.Keys;

            // Equal counts, plus every key of this being found in other, mean that the two key
            // sets are equal, since dictionary keys are unique.
            if (thisKeys.Count != otherKeys.Count)
            {
                return false;
            }

            // Example: {A, B} against {A, C} passes the count test with 2 each but fails here
            // because B is missing. {A} against {A, B} already fails on the count.
            if (!thisKeys.All(otherKeys.Contains))
            {
                return false;
            }

            return true;
        }
    }
}
