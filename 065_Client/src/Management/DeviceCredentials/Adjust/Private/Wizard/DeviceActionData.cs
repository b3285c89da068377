namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard
{
    using Client.Management.DeviceCredentials.Shared.Wizard;

    using WindowsClientApi.DeviceHandling.UserHandling;

/// <summary>
/// Represents the data associated with an action taken on a device.
/// </summary>
internal class DeviceActionData : DeviceActionDataBase
{
    /// <summary>
    /// Gets or sets the role of the user on the device.
    /// </summary>
    public UserRole UserRole { get; set; }

    /// <summary>
    /// Gets or sets the value indicating whether the user is allowed to control PTZ functionality on the device.
    /// </summary>
    public bool IsControllingPtz { get; set; }
}
}
