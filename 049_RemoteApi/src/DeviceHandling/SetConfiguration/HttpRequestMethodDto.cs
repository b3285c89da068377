namespace WindowsClientApi.DeviceHandling.SetConfiguration
{
    /// <summary>
    /// HTTP method of a request sent to devices.
    /// </summary>
    public enum HttpRequestMethodDto
    {
        Get,
        Post,
    }
}
