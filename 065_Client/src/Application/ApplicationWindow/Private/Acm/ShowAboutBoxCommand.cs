/*
 * A WPF command that shows the About dialog, with the main window view model as owner. Every
 * execution reuses the single dialog view model injected at construction. CanExecute always
 * returns true. CanExecuteChanged forwards handlers to CommandManager.RequerySuggested, so
 * subscribers still take part in WPF's requery cycle. Execute records telemetry and logs the click
 * before showing the dialog.
 */
using System;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common;
using JetBrains.Annotations;

namespace Client.Application.ApplicationWindow.Private.Acm
{
    public class ShowAboutBoxCommand : IShowAboutBoxCommand
    {
        private readonly IViewService viewService;
        private readonly IAcmMainWindowViewModel acmMainWindowViewModel;
        private readonly IAboutDialogViewModel aboutDialogViewModel;
        
        public ShowAboutBoxCommand(
            IAcmMainWindowViewModel acmMainWindowViewModel,
            IViewService viewService,
            IAboutDialogViewModel aboutDialogViewModel)
        {
            this.acmMainWindowViewModel = acmMainWindowViewModel;
            this.viewService = viewService;
            this.aboutDialogViewModel = aboutDialogViewModel;
        }
        
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - About clicked");
            viewService.ShowDialog<AboutDialog>(this.acmMainWindowViewModel, this.aboutDialogViewModel);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
