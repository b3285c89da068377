namespace Telvonex.Brividor.RecordingEngineAmp
{
    /// <summary>
    /// Numbers below 200 are general outcomes; 200 and above identify specific failure sources.
    /// </summary>
    public enum ErrorCode
    {
        // No error
        NoError = 0,

        // Unspecified error
        Fail = 1,

        // Application shutdown
        Cancelled = 2,

        // Unspecified error
        Initialization = 200,

        // Unable to interpret configuration
        Configuration = 201,

        // Unable to get stream
        DeviceUnavailable = 202,

        // Unable to authenticate to device
        DeviceAuthentication = 203,

        // Unable to contant service api
        ServiceUnavailable = 204,

        // Unable to reach any storage
        StorageUnavailable = 205,

        // No data received from device
        NoDataReceived = 206,

        // Device stream lost
        StreamLost = 207,

        // Another type of storage error
        Storage = 208,

        // Unable to authenticate to network storage usering connection parameters
        NasAuthentication = 209,

        // Recording error
        Recording = 210
    }
}
