namespace ServiceControl.Components.StatusReceiving
{
    /// <summary>
    /// The upgrade stage shown to the user (UpgradeStatus maps the server's DatabaseUpgradeMode onto it).
    /// </summary>
    public enum UpgradeMode
    {
        Begin,
        Done,
        BackingUp,
        Upgrading,
        DatabaseInitializationFailed,
        DatabaseUpgradeUnsupported
    }
}
