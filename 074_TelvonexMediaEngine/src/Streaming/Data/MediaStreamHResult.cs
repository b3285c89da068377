namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// Describes the mapping between an HRESULT and the error category and recommended UI action
    /// </summary>
    public enum MediaStreamHResult
    {
        /// <summary>
        /// Undefined state.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Failed to use hardware acceralation. The transform filter has made a software fallback.
        /// </summary>
        SoftwareRendering = 1,

        /// <summary>
        /// Opening while closing
        /// </summary>
        OpeningWhileClosing = 2,

        /// <summary>
        /// COM class for source filter is not registered.
        /// </summary>
        ClassNotRegistered = -2147221164,

        /// <summary>
        /// Device does not support overlay surface or overlay is not available (in use by someone else).
        /// </summary>
        DirectDrawCapabilitiesNotSuitable = -2147220877,

        /// <summary>
        /// No hardware present or unavailable.
        /// </summary>
        AudioHardwareMissingOrUnsupported = -2147220906
    }
}
