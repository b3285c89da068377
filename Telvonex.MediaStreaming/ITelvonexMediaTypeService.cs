using System.Collections.Generic;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Reads and builds media type frames: the frame that opens every stream and describes its tracks.
    /// </summary>
    public interface ITelvonexMediaTypeService
    {
        MediaFrame CreateMediaTypeFrame(TelvonexMediaType mediaType);

        MediaFrame CreateMediaTypeFrame(IEnumerable<TelvonexMediaType> mediaTypes);

        IReadOnlyList<TelvonexMediaType> GetMediaTypes(MediaFrame mediaTypeFrame);

        IReadOnlyList<TelvonexMediaType> GetMediaTypes(IReadOnlyList<byte> mediaTypeData);

        MediaInformation GetMediaInformation(MediaFrame mediaTypeFrame);

        VideoInformation GetVideoInformation(TelvonexMediaType videoType);

        TelvonexMediaType TryGetVideoType(IEnumerable<TelvonexMediaType> mediaTypes);

        TelvonexMediaType TryGetAudioType(IEnumerable<TelvonexMediaType> mediaTypes);

        VideoInformation TryGetVideoInformation(IEnumerable<TelvonexMediaType> mediaTypes);

        AudioInformation TryGetAudioInformation(IEnumerable<TelvonexMediaType> mediaTypes);

        ApplicationDataInformation TryGetApplicationDataInformation(IEnumerable<TelvonexMediaType> mediaTypes);

        TelvonexMediaType GetVideoTypeWithRepairedSequenceHeader(TelvonexMediaType videoType);
    }
}
