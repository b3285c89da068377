namespace Client.Discovery.Private.AddDevices.Wizard.Install
{
    /// <summary>
    /// What callers use of <see cref="InstallViewModel"/>.
    /// </summary>
    internal interface IInstallViewModel : Client.Common.UI.Wizard.IWizardPage<Client.Discovery.Private.AddDevices.Wizard.WizardState>
    {

    }
}
