namespace Client.Discovery.Private.AddDevices.Wizard.Install
{
    /// <summary>
    /// What callers use of <see cref="InstallViewModel"/>.
    /// </summary>
    internal interface IInstallViewModel
    {

    }
}
