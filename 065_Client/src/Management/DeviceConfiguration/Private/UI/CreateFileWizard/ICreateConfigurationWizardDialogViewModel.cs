namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard;

using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;

/// <summary>
/// Common interface for create configuration wizard dialog view model.
/// </summary>
interface ICreateConfigurationWizardDialogViewModel : IDialogViewModelBase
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
