/*
 * Opens the remote access dialog and, if remote access was enabled there, follows with a
 * confirmation dialog naming the account user. Each run asks the provider for a fresh dialog view
 * model, shows it modally over the owner through the view service, then reads its flags.
 * CanExecute always returns true, and CanExecuteChanged is never raised in this class.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Server.RemoteAccess.Private
{
    public class RemoteAccessCommand : IRemoteAccessCommand
    {
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented",
            Justification = "Event is automatically implemented for external usage.")]
        public event EventHandler CanExecuteChanged;
        readonly IViewService viewService;
        readonly IViewModelBase owner;
        readonly Func<RemoteAccessDialogViewModel> remoteAccessDialogProvider;
        readonly Func<string, EnableConfirmationDialogViewModel> confirmationViewModelProvider;

        public RemoteAccessCommand(
            IViewService viewService,
            IViewModelBase owner,
            Func<RemoteAccessDialogViewModel> remoteAccessDialogProvider, 
            Func<string, EnableConfirmationDialogViewModel> confirmationViewModelProvider)
        {
            this.viewService = viewService;
            this.owner = owner;
            this.remoteAccessDialogProvider = remoteAccessDialogProvider;
            this.confirmationViewModelProvider = confirmationViewModelProvider;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            var viewModel = remoteAccessDialogProvider();
            // Starting at true makes the loop show the dialog at least once, unless the view model
            // already reports success.
            bool? result = true;
            // The dialog is shown again until it returns false or the view model finishes with
            // success; a null result keeps the loop going.
            while (result != false && !viewModel.FinishedWithSuccess)
            {
                result = viewService.ShowDialog<RemoteAccessDialog>(owner, viewModel);
            }

            // This is checked even after a cancel, so the confirmation depends only on the view
            // model flag.
            if (viewModel.WasSuccessfullyEnabled)
            {
                ShowEnableConfirmationDialog(viewModel.MyTelvonexAccountUserName);
            }
        }

        void ShowEnableConfirmationDialog(string userName)
        {
            var dialog = confirmationViewModelProvider(userName);
            viewService.ShowDialog<EnableConfirmationDialog>(owner, dialog);
        }
    }
}
