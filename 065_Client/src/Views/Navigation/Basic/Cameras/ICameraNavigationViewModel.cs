/*
 * Declares the camera list of the basic navigation: a filterable concurrent list of camera items.
 * Its selection can be set, cleared or stepped forward and back, and it raises NavigationRequested
 * and DoubleClick for listeners.
 */
using System;
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Cameras.Data;
using Client.Views.Navigation.Basic.Views;

namespace Client.Views.Navigation.Basic.Cameras
{
    public interface ICameraNavigationViewModel : IViewModelBase, INotifyPropertyChanged
    {
        event EventHandler<CameraNavigatedEventArgs> NavigationRequested;
        event EventHandler<DoubleClickEventArgs> DoubleClick;

        IConcurrentObservableCollection< CameraItemModel > Cameras { get; set; }

        bool IsSelected { get; set; }

        string Filter { get; set; }

        void SetSelection(CameraModel item);
        void ClearSelection();

        void SelectNext();
        void SelectPrevious();
    }
}
