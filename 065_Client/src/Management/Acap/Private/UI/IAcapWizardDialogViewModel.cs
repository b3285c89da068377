namespace Client.Management.Acap.Private.UI;

using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;

/// <summary>
/// Common interface for install wizard dialog view model.
/// </summary>
interface IAcapWizardDialogViewModel : IDialogViewModelBase
{
    /// <summary>
    /// Gets the wizard control view model.
    /// </summary>
    /// <value>
    /// The wizard control view model.
    /// </value>
    IWizardControlViewModel<InstallWizardState> WizardControlViewModel { get; }

    /// <summary>
    /// Gets the install wizard state.
    /// </summary>
    /// <value>
    /// The install wizard state.
    /// </value>
    InstallWizardState InstallWizardState { get; }
}
