using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Cameras.Data;
using Client.Views.Navigation;
using System;
using System.ComponentModel;

namespace Client.SmartSearch.Private.Navigation
{
    /// <summary>
    /// Model for SmartSearch navigation. The model holds the state of the navigation controll
    /// systems. The model is also rebinded to a collection of cameras to be displayed with
    /// a searchable auto-complete dialog. Finally there is a %IsSearchOpen% property to reflect the
    /// open state of the expander.
    /// </summary>
    public interface ISmartSearchNavigationViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Cameras offered in the auto-complete search; the collection can be replaced as a whole.
        /// </summary>
        ConcurrentObservableCollection<CameraItemModel> Cameras { get; set; }
        bool IsSearchOpen { get; set; }
        void SetCameraSelection(CameraModel item);
        /// <summary>
        /// Moves the selection to the next camera in the list; SelectPrevious moves it back.
        /// </summary>
        void SelectNext();
        void SelectPrevious();

        /// <summary>
        /// Raised when navigation to a camera is requested; the args identify the camera.
        /// </summary>
        event EventHandler<CameraNavigatedEventArgs> CameraNavigationRequested;
    }
}
