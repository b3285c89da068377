/*
 * Dialog view model for a monitor window that also acts as a view page container. It exposes its
 * device name, screen and server id. It steps through views and cameras, moves back and forward,
 * refreshes and signals selection changes.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using Client.Configuration;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public interface IMonitorWindowViewModel : IDialogViewModelBase, IViewPageContainer
    {
        event EventHandler<SelectedViewFrameChangedEventArgs> SelectedViewFrameChanged;

        string DeviceName { get; }

        /// <summary>
        /// CanGoForward and CanGoBack are read-only flags that go with the GoForward and GoBack
        /// methods.
        /// </summary>
        bool CanGoForward { get; }

        bool CanGoBack { get; }

        Screen Screen { get; }

        ServerId ServerId { get; }

        void NavigateToNextView();
        void NavigateToPreviousView();
        void NavigateToNextCamera();
        void NavigateToPreviousCamera();
        void GoForward();
        void GoBack();
        void Refresh();
    }
}
