/*
 * Names the graph event codes this library passes to its callers. StreamController converts each
 * native code with a plain numeric cast, so these values must line up with the native ones, and a
 * code missing from this list still arrives as a bare number.
 */
namespace Telvonex.MediaEngine
{
    // Limited list suitable for this context
    public enum GraphEventCode
    {
        ErrorStillPlaying = 0x08,
        ErrorAbort = 0x03,
        StreamErrorStillPlaying = 0x07,
        StreamErrorStopped = 0x06,
        VmrReconnectionFailed = 0x55,

        // Vendor-specific error codes
        EventHandlingFailed = 0x8000,

        UserAbort = 0x02,
        SndDevOutError = 0x201,
        BufferingData = 0x11,
        Complete = 0x01,
        EndOfSegment = 0x1C,
        LengthChanged = 0x1E,        
        OpeningFile = 0x10,
        Paused = 0x0E,
        QualityChange = 0x0B,
        SegmentStarted = 0x1D,
        StateChange = 0x32,
        StepComplete = 0x24,

        // Vendor-specific error codes
        AcsNoConnection = 0x8001,
    }
}
