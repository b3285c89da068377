namespace CA.Core.ServiceControlCommunication.Messages
{
    /// <summary>
    /// Stage of a database upgrade reported by the server.
    /// </summary>
    public enum DatabaseUpgradeMode
    {
        Startup,
        Begin,
        BackingUp,
        MoreBackups,
        Upgrading,
        Done,
        DatabaseInitializationFailed,
        DatabaseTooOldToBackUp,
        DatabaseTooNewToUpgrade
    }
}
