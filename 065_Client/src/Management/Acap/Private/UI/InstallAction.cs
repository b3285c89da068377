namespace Client.Management.Acap.Private.UI;

/// <summary>
/// Installation action types that the user might see as different actions for different devices.
/// </summary>
internal enum InstallAction
{
    /// <summary>
    /// The installation is a fresh install, the application is ready to be installed to the device.
    /// </summary>
    Install,

    /// <summary>
    /// The device has an existing matching version of the application, it will be overwritten if this major right is given.
    /// </summary>
    Overwrite,

    /// <summary>
    /// The device has an older matching version of the application, it will be upgraded if this major right is given.
    /// </summary>
    Upgrade,

    /// <summary>
    /// The device has a newer matching version of the application, it will be downgraded if this major right is given.
    /// </summary>
    Downgrade,

    /// <summary>
    /// The device has a different application installed or it has the same application but not of the same installation method, cannot be operated.
    /// </summary>
    Unsupported
}
