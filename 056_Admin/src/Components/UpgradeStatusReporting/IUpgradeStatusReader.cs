/*
 * Contract for obtaining a snapshot of a database upgrade's progress.
 */
namespace Admin.Components.UpgradeStatusReporting
{
    public interface IUpgradeStatusReader
    {
        UpgradeStatus GetUpgradeStatus();
    }
}
