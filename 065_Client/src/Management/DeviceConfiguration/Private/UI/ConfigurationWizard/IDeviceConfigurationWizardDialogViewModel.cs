namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard;

using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;

/// <summary>
/// Common interface for configuration wizard dialog view model.
/// </summary>
interface IDeviceConfigurationWizardDialogViewModel : IDialogViewModelBase
{
    /// <summary>
    /// Gets the wizard control view model.
    /// </summary>
    /// <value>
    /// The wizard control view model.
    /// </value>
    IWizardControlViewModel<WizardState> WizardControlViewModel { get; }

    /// <summary>
    /// Gets the wizard state.
    /// </summary>
    /// <value>
    /// The wizard state.
    /// </value>
    WizardState WizardState { get; }
}
