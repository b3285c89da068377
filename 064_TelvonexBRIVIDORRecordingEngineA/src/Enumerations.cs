namespace Telvonex.BRIVIDOR.RecordingEngineAMP
{
    /// <summary>
    /// Enumeration of error codes.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// No error.
        /// </summary>
        NoError = 0,

        /// <summary>
        /// Unknown error.
        /// </summary>
        Fail = 1,

        /// <summary>
        /// Operation cancelled.
        /// </summary>
        Cancelled = 2,

        /// <summary>
        /// Error during init operation.
        /// </summary>
        Initialization = 200,
        
        /// <summary>
        /// Error in configuration.
        /// </summary>
        Configuration = 201,

        /// <summary>
        /// Device not available.
        /// </summary>
        DeviceUnavailable = 202,

        /// <summary>
        /// Device not authenticated.
        /// </summary>
        DeviceAuthentication = 203,

        /// <summary>
        /// Service not available.
        /// </summary>
        ServiceUnavailable = 204,

        /// <summary>
        /// Store not available.
        /// </summary>
        StorageUnavailable = 205,

        /// <summary>
        /// No data received from pipeline.
        /// </summary>
        NoDataReceived = 206,

        /// <summary>
        /// Lost media stream from device.
        /// </summary>
        StreamLost = 207,

        /// <summary>
        /// Unable to access store.
        /// </summary>
        Storage = 208,

        /// <summary>
        /// Nas error.
        /// </summary>
        NasAuthentication = 209,

        /// <summary>
        /// Recording error.
        /// </summary>
        Recording = 210,
    }

    /// <summary>
    /// Enumeration of defined media types in processing pipelines.
    /// </summary>
    [System.Flags]
    internal enum MediaType
    {
        /// <summary>
        /// A video media type.
        /// </summary>
        Video = 0,

        /// <summary>
        /// A audio media type.
        /// </summary>
        Audio = 0x01,

        /// <summary>
        /// A metadata media type.
        /// </summary>
        Metadata = 0x02
    }
}
