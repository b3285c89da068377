/*
 * Shows the feedback dialog through the view service, owned by the application's main window, and
 * passes the same injected view model on every execution. CanExecute always returns true, and the
 * shown code never raises CanExecuteChanged.
 */
using System;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace Client.Application.Feedback
{
    internal class ShowFeedbackDialogCommand : IShowFeedbackDialogCommand
    {
        private readonly IViewService viewService;
        private readonly IFeedbackDialogViewModel feedbackDialogViewModel;


        public ShowFeedbackDialogCommand(IViewService viewService, IFeedbackDialogViewModel feedbackDialogViewModel)
        {
            this.viewService = viewService;
            this.feedbackDialogViewModel = feedbackDialogViewModel;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            // The entry is logged before the dialog opens, so it exists even if showing the dialog
            // fails.
            Log.Info("ControlEvent - Open feedback dialog");
            
            var owner = System.Windows.Application.Current.MainWindow;
            viewService.ShowDialog<FeedbackDialog>(owner, feedbackDialogViewModel);
        }
    }
}
