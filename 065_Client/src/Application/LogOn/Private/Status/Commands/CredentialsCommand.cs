/*
 * Opens the credentials dialog for one server. The command is enabled only while that server's
 * status says credentials are wrong, missing or refused. Its enabled state is re-evaluated
 * whenever WPF's CommandManager suggests a requery.
 */
using System;

using System.Windows.Input;

using Telvonex.Core;

using Telvonex.Core.Logging;

using Telvonex.UI.Mvvm;

namespace Client.Application.LogOn.Private.Status.Commands;

internal class CredentialsCommand : ICredentialsCommand
{
    private readonly ServerStatus serverStatus;
    private readonly IViewService viewService;
    private readonly IViewModelBase owner;
    private readonly Func<ServerStatus, ICredentialsDialogViewModel> credentialsDialogViewModelProvider;

    public CredentialsCommand(IViewService viewService,
                              IViewModelBase owner,
                              ServerStatus serverStatus,
                              Func<ServerStatus, ICredentialsDialogViewModel> credentialsDialogViewModelProvider)
    {
        this.serverStatus = serverStatus;
        this.credentialsDialogViewModelProvider = credentialsDialogViewModelProvider;
        this.viewService = viewService;
        this.owner = owner;
    }

    public event EventHandler CanExecuteChanged
    {
        // Tying the event to RequerySuggested lets WPF re-query CanExecute on input and focus
        // changes, since this class raises nothing of its own.
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public void Execute(object parameter)
    {
        Log.Info("ControlEvent - Launches the Credentials Dialog {0}", serverStatus.ServerData.AddressAndPort);
        // A view model is requested from the provider on every click, built for this server's
        // status.
        var credentialsDialogViewModel = credentialsDialogViewModelProvider(serverStatus);
        // Shown as a dialog owned by the owner view model.
        viewService.ShowDialog<CredentialsDialog>(owner, credentialsDialogViewModel);
    }

    public bool CanExecute(object parameter)
    {
        // True only for CredentialsMismatch, CredentialsMissing and AccessDenied; every other code
        // disables the button.
        return serverStatus.StatusCode switch
               {
                   var status when status.IsIn(
                          ServerStatusCode.CredentialsMismatch,
                          ServerStatusCode.CredentialsMissing,
                          ServerStatusCode.AccessDenied) => true,
                   _ => false
               };
    }
}
