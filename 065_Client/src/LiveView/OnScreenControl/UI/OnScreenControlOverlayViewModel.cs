/*
 * Holds the state behind the on-screen control overlay: the feature menu, the responses being
 * shown, whether the overlay is open, and a HasFeatures flag set by the owner. Both collections
 * use concurrent observable types and are created once in the constructor.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.LiveView.Views.UI;

namespace Client.LiveView.OnScreenControl.UI
{
    public class OnScreenControlOverlayViewModel : ViewModelBase
    {
        public OnScreenControlOverlayViewModel()
        {
            Features = new ConcurrentObservableCollection<MenuItemViewModelBase>();
            Responses = new ConcurrentObservableCollection<OnScreenControlResponse>();
            IsOpen = false;
        }

        public bool IsOpen
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IConcurrentObservableCollection<OnScreenControlResponse> Responses
        {
            get { return Get<IConcurrentObservableCollection<OnScreenControlResponse>>(); }
            set { Set(value); }
        }

        public IConcurrentObservableCollection<MenuItemViewModelBase> Features
        {
            get { return Get<IConcurrentObservableCollection<MenuItemViewModelBase>>(); }
            set { Set(value); }
        }

        public bool HasFeatures
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Null is ignored by both RemoveResponse and AddResponse, so handlers can pass event
        /// results straight through.
        /// </summary>
        public void RemoveResponse(OnScreenControlResponse response)
        {
            if (response != null)
                Responses.Remove(response);
        }

        public void AddResponse(OnScreenControlResponse response)
        {
            if (response != null)
                Responses.Add(response);
        }
    }
}
