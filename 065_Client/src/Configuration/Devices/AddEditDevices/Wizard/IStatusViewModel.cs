namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    /// <summary>
    /// The status of a discovered device as the wizard shows it.
    /// </summary>
    public interface IStatusViewModel
    {
        string Description { get; }
    }
}
