namespace Client.Discovery.Private.AddDevices.Wizard.Method
{
    /// <summary>
    /// What callers use of <see cref="MethodViewModel"/>.
    /// </summary>
    internal interface IMethodViewModel : Client.Common.UI.Wizard.IWizardPage<Client.Discovery.Private.AddDevices.Wizard.WizardState>
    {
        bool IsSiteDesigner { get; set; }
    }
}
