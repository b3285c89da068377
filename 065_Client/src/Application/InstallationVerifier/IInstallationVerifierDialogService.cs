/*
 * Makes a view model react to server changes for installation verification.
 */
using Telvonex.UI.Mvvm;
namespace Client.Application.InstallationVerifier;

public interface IInstallationVerifierDialogService
{
    void StartListeningForServerChanges(IViewModelBase viewModelBase);
}
