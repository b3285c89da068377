/*
 * Phases of a database upgrade: backing up, upgrading, done, or initialisation failed.
 */
namespace Admin.Components.UpgradeStatusReporting
{
    public enum UpgradeMode
    {
        Done = 0,
        BackingUp = 1,
        Upgrading = 2,
        DatabaseInitialisationFailed = 3
    }
}
