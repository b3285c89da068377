namespace WindowsClientApi.DeviceHandling.CollectData
{
    /// <summary>
    /// How the server stores what it collects from a device: as it came, or as UTF-8 text.
    /// </summary>
    public enum CollectDataMode
    {
        None,
        Binary,
        Utf8,
    }
}
