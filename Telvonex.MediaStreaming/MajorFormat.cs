using System.ComponentModel;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// The kind of content a <see cref="MediaFrame"/> carries. Stored as a 32-bit value in recordings;
    /// several names denote the same kind (older and newer spellings of the callers).
    /// </summary>
    public enum MajorFormat : uint
    {
        [Description("Nothing")] Nothing = 0,
        [Description("Media type")] MediaType = 1,
        MediaTypes = MediaType,
        [Description("Video")] Video = 2,
        VideoData = Video,
        [Description("Audio")] Audio = 3,
        AudioData = Audio,
        [Description("Metadata")] Metadata = 4,
        MetaData = Metadata,
        ApplicationData = Metadata,
        [Description("Log")] Log = 5,
        [Description("Catalog")] Catalog = 6,
        [Description("End of stream")] EndOfStream = 7,
        EndOfMediaStream = EndOfStream,
        // The client stream buffer's name for the end of stream.
        Eos = EndOfStream,
        [Description("Time sync")] TimeSync = 8,
        [Description("Bson")] Bson = 9,
        // The stream's own media type frames (Bson) as filter chains route them (030's splitter feeds them to its header parser).
        Generic = Bson,
        [Description("Overlay data")] OverlayData = 10,
        [Description("Event")] Event = 11,
        [Description("Generic event")] GenericEvent = 32,
        [Description("Status")] Status = 12,
        [Description("Video information")] VideoInformation = 13,
        [Description("Logging information")] LoggingInformation = 14,
        [Description("Text")] Text = 15,
        [Description("Jump")] Jump = 16,
        [Description("H.264")] H264 = 17,
        [Description("Motion JPEG")] Mjpeg = 18,
        [Description("MPEG-4")] Mpeg4 = 19,
        [Description("Extended properties")] ExtendedProperties = 24,
        [Description("Begin of stream")] BeginOfStream = 25,
        [Description("Application")] Application = 26,
        [Description("Image")] Image = 27,
        [Description("Discontinuity")] Discontinuity = 28,
        [Description("End of media")] EndOfMedia = 29,
        [Description("Telvonex properties")] TelvonexProperties = 30,
        [Description("Confidential")] Confidential = 31,
        [Description("Media Foundation video")] MFVideo = 20,
        [Description("Media Foundation audio")] MFAudio = 21,
        [Description("Media Foundation metadata")] MFMetadata = 22,
        [Description("Media Foundation MP4")] MFMp4 = 23,
    }
}
