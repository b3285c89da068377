using Client.Common.UI.Wizard;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Quick
{
    /// <summary>
    /// Wizard page choosing the recording methods of the installed cameras.
    /// </summary>
    internal interface IRecordingMethodsViewModel : IWizardPage<WizardState>
    {
    }
}
