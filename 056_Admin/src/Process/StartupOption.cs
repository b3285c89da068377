/*
 * Pending action for a restarted admin instance, serialized as its integer value, where Normal (0)
 * means nothing is pending.
 */
namespace Admin.Process
{
    public enum StartupOption
    {
        Normal,
        RestartAndInstallHotfix,
        RestartAndUpgradeAcs,
        RestartAndInstallDevicePack,
        RestartAndImportAssets
    }
}
