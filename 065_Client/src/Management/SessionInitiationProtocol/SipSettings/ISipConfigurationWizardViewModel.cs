namespace Client.Management.SessionInitiationProtocol.SipSettings
{
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="SipConfigurationWizardViewModel"/>.
    /// </summary>
    internal interface ISipConfigurationWizardViewModel : Telvonex.UI.Mvvm.IDialogViewModelBase
    {
        string Title { get; }

        string HelpIdentifier { get; }

        IWizardControlViewModel<SipConfigurationWizardState> WizardControlViewModel { get; }
    }
}
