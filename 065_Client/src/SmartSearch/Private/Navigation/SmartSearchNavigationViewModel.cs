/*
 * Wraps a camera navigation view model for smart search, forwarding filter text, camera list,
 * selection moves and navigation requests to it. The search panel's open state controls the
 * filter: closing the panel stashes the typed text and clears the filter, and reopening puts the
 * stashed text back. Every filter change is pushed straight into the camera navigation.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Cameras.Data;
using Client.Views.Navigation;
using Client.Views.Navigation.Basic.Cameras;

namespace Client.SmartSearch.Private.Navigation
{
    public class SmartSearchNavigationViewModel : Telvonex.UI.Mvvm.ViewModelBase, ISmartSearchNavigationViewModel
    {
        /// <summary>
        /// Holds the filter text while the search panel is closed, so it can be restored when the
        /// panel reopens.
        /// </summary>
        private string savedFilter = string.Empty;

        public SmartSearchNavigationViewModel(ICameraNavigationViewModel cameraNavigationViewModel)
        {
            CameraNavigationViewModel = cameraNavigationViewModel;
            CameraNavigationViewModel.IsSelected = true;

            CloseSearchCommand = new RelayCommand(() => IsSearchOpen = false);
        }
        /// <summary>
        /// Handlers attach directly to the inner view model's event, so they fire whenever it
        /// raises a navigation request.
        /// </summary>
        public event global::System.EventHandler<CameraNavigatedEventArgs>? CameraNavigationRequested
        {
            add => CameraNavigationViewModel.NavigationRequested += value;
            remove => CameraNavigationViewModel.NavigationRequested -= value;
        }

        public bool IsSearchOpen
        {
            get => Get<bool>();
            set
            {
                // The old value is read before Set so the transition can be detected: closing with
                // filter "door" stores "door" and clears it, and reopening sets it back to "door".
                // Setting the same value again changes nothing.
                var wasSearchOpen = IsSearchOpen;
                Set(value);

                if (wasSearchOpen && !value)
                {
                    savedFilter = Filter;
                    // Clearing goes through the Filter property, so the camera list is unfiltered
                    // while the panel is closed.
                    Filter = string.Empty;
                }
                else if (!wasSearchOpen && value)
                {
                    Filter = savedFilter;
                }
            }
        }

        public string Filter
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Forwarded after every set, so the camera list filters as the text changes.
                CameraNavigationViewModel.Filter = value;
            }
        }

        /// <summary>
        /// CameraNavigationViewModel.Cameras
        /// </summary>
        public ConcurrentObservableCollection<CameraItemModel> Cameras
        {
            get => CameraNavigationViewModel.Cameras;
            set => CameraNavigationViewModel.Cameras = value;
        }

        public ICommand CloseSearchCommand { get; }

        public ICameraNavigationViewModel CameraNavigationViewModel
        {
            get;
            set;
        }
        /// <summary>
        /// CameraNavigationViewModel.SelectNext();
        /// </summary>
        public void SelectNext()
        {
            CameraNavigationViewModel.SelectNext();
        }

        /// <summary>
        /// CameraNavigationViewModel.SelectPrevious();
        /// </summary>
        public void SelectPrevious()
        {
            CameraNavigationViewModel.SelectPrevious();
        }

        public void SetCameraSelection(CameraModel? item)
        {
            CameraNavigationViewModel.SetSelection(item);
        }
    }
}
