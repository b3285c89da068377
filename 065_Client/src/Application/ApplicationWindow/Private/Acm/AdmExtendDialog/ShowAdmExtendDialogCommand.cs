/*
 * Command that shows the AdmExtend dialog through the view service, owned by the main window view
 * model, with a fresh view model each time; it can always execute.
 */
using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Application.ApplicationWindow.Private.Acm.AdmExtendDialog
{
    internal class ShowAdmExtendDialogCommand : IShowAdmExtendDialogCommand
    {
        private readonly IViewService viewService;
        private readonly IMainWindowViewModel acmMainWindowViewModel;

        public ShowAdmExtendDialogCommand(IMainWindowViewModel acmMainWindowViewModel, IViewService viewService)
        {
            this.acmMainWindowViewModel = acmMainWindowViewModel;
            this.viewService = viewService;
        }

        public event EventHandler CanExecuteChanged
        {
            // Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute on its
            // own global requery events.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter)
        {
            // A new view model per call, so no state carries over from one opening to the next.
            var viewModelDialog = new AdmExtendDialogViewModel();
            this.viewService.ShowDialog<AdmExtendDialog>(this.acmMainWindowViewModel, viewModelDialog);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
