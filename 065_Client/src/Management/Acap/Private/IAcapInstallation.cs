namespace Client.Management.Acap.Private;

using Client.Management.Acap.Private.UI;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

/// <summary>
/// Runs an installation from the wizard state, with a view model as owner.
/// </summary>
internal interface IAcapInstallation
{
    Task InstallAsync(InstallWizardState wizardState, IViewModelBase owner);
}
