namespace ServiceControl.Process
{
    /// <summary>
    /// What a restarted copy does first; passed as a number in the startupOptions argument (StartupService).
    /// The values of 056_Admin's Admin.Process.StartupOption.
    /// </summary>
    public enum StartupOption
    {
        Normal,
        RestartAndInstallHotfix,
        RestartAndUpgradeAcs,
        RestartAndInstallDevicePack,
        RestartAndImportAssets,
        MaintainDatabase
    }
}
