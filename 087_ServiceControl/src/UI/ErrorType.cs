namespace ServiceControl.UI
{
    /// <summary>
    /// The error the tray icon has seen and shows when its balloon is clicked (ServiceControlTrayBarIcon).
    /// </summary>
    public enum ErrorType
    {
        None,
        DatabaseUpgradeUnsupported,
        DatabaseInitializationFailed,
        PortBlocked
    }
}
