namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Why a stream ended; carried as the data of an end-of-stream <see cref="MediaFrame"/>.
    /// </summary>
    public enum EndOfStreamDescription : uint
    {
        NaturalEnding = 0,
        // The client's local stream connection ends a stream it ran to its end under this name.
        Success = NaturalEnding,
        EndOfStream = 1,
        EndOfMedia = 2,
        NoContentAvailable = 3,
        NoMoreContentAvailable = 4,
        ReadError = 5,
        // The client's disk buffer reader ends the stream under this name when a frame can't be read.
        Disconnected = ReadError,
        SegmentEnded = 6,
        TimeInterval = 7,
        UserAbort = 8,
        UserInitiated = 9,
        UserRequested = 10,
    }
}
