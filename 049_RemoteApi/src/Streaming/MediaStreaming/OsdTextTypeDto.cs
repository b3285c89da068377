namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// The ONVIF OSD text types. DateAndTime is the device's "DateAndTime"; Date_and_Time is the
    /// spelling some devices report, which the client keeps out of its choices.
    /// </summary>
    public enum OsdTextTypeDto
    {
        Plain,
        Date,
        Time,
        DateAndTime,
        Date_and_Time
    }
}
