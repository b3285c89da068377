namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Why a stream ended; carried as the data of an end-of-stream <see cref="MediaFrame"/>.
    /// </summary>
    public enum EndOfStreamDescription : uint
    {
        NaturalEnding = 0,
        EndOfStream = 1,
        EndOfMedia = 2,
        NoContentAvailable = 3,
        NoMoreContentAvailable = 4,
        ReadError = 5,
        SegmentEnded = 6,
        TimeInterval = 7,
        UserAbort = 8,
        UserInitiated = 9,
        UserRequested = 10,
    }
}
