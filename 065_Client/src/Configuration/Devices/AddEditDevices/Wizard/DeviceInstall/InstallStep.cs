namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall
{
    /// <summary>
    /// The step the device installation is at, reported to the wizard page.
    /// </summary>
    internal enum InstallStep
    {
        SettingPasswords,
        AddingDevices,
    }
}
