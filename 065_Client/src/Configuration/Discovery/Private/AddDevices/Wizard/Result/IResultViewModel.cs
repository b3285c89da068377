using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Result
{
    /// <summary>
    /// Wizard page showing which devices were installed and which failed.
    /// </summary>
    internal interface IResultViewModel : IWizardPage<WizardState>
    {
    }
}
