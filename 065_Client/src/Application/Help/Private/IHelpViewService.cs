/*
 * Shows, closes and brings forward a view model's window, each through the thread that window runs
 * on.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Application.Help.Private
{
    internal interface IHelpViewService
    {
        void ShowOnOwnThread<T>(IWindowViewModelBase viewModel) where T : Window, new();
        void CloseOnOwnThread(IViewModelBase viewModel);
        bool ActivateOnOwnThread(IViewModelBase viewModel);
    }
}
