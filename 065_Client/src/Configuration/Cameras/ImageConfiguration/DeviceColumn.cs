namespace Client.Configuration.Cameras.ImageConfiguration
{
    /// <summary>
    /// The columns of the image configuration camera list; their names are the keys of the stored column
    /// settings.
    /// </summary>
    internal enum DeviceColumn
    {
        Name,
        Address,
        Model,
        Manufacturer,
        Channel,
        MacAddress,
        ServerName
    }
}
