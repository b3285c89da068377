/*
 * Command that opens the installation verifier dialog for one fixed server, owned by the given
 * view model. The injected factory creates a fresh dialog view model on each execution, using the
 * stored server id.
 */
using System;
using System.Windows.Input;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.InstallationVerifier.Private;

using IViewService = Telvonex.UI.Mvvm.IViewService;

internal class ShowInstallationVerifierCommand : IShowInstallationVerifierDialogCommand, ICommand
{
    private readonly IViewService viewService;
    private readonly Func<ServerId, IInstallationVerifierDialogViewModel> installationVerifierDialogProvider;
    private readonly IViewModelBase owner;
    private readonly ServerId serverId;

    public ShowInstallationVerifierCommand(IViewService viewService, ServerId serverId, Func<ServerId, IInstallationVerifierDialogViewModel> installationVerifierDialogProvider, IViewModelBase owner)
    {
        // Rejects a null owner and an empty server id before any field is stored.
        Parameter.RequiresNotNull(owner);
        Parameter.Requires(serverId != Guid.Empty, "You must provide a valid server id");

        this.viewService = viewService;
        this.installationVerifierDialogProvider = installationVerifierDialogProvider;
        this.owner = owner;
        this.serverId = serverId;
    }

    /// <summary>
    /// Never raised, because CanExecute always returns true.
    /// </summary>
    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter)
    {
        return true;
    }

    public void Execute(object parameter)
    {
        Log.Info("ControlEvent - Launching Installation Verifier Dialog");
        // The command parameter is ignored; every call builds a new view model for the stored
        // server and shows it as a dialog.
        viewService.ShowDialog<InstallationVerifierDialog>(owner, installationVerifierDialogProvider(serverId));
    }
}
