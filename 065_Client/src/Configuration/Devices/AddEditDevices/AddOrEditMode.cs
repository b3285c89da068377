namespace Client.Configuration.Devices.AddEditDevices
{
    /// <summary>
    /// Whether a device dialog adds a new device or edits an existing one.
    /// </summary>
    public enum AddOrEditMode
    {
        Add,
        Edit,
    }
}
