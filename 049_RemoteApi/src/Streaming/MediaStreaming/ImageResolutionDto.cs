/*
 * Base of the two resolution forms, numeric and text; KnownType lets the serializer carry either.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    [KnownType(typeof(NumericImageResolutionDto))]
    [KnownType(typeof(TextImageResolutionDto))]
    public abstract class ImageResolutionDto
    {
        public abstract bool IsIdentical(ImageResolutionDto other);
    }
}
