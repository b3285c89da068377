using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.UI;
using Client.LiveView.Views.UI;


namespace Client.Views.OnScreenControl.UI
{
    public class OnScreenControlOverlayViewModel : ViewModelBase
    {
        /// <summary>
        /// Constructs this instance
        /// </summary>
        public OnScreenControlOverlayViewModel()
        {
            // Both collections are created here so Features and Responses are never null after
            // construction.
            Features = new ConcurrentObservableCollection<MenuItemViewModelBase>();
            Responses = new ConcurrentObservableCollection<OnScreenControlResponse>();
            IsOpen = false;
        }

        /// <summary>
        /// Gets or sets the current value for the declared property IsOpen.
        /// </summary>
        public bool IsOpen
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Holds responses pushed by the on-screen control service; entries are removed one at a
        /// time through RemoveResponse.
        /// </summary>
        public IConcurrentObservableCollection<OnScreenControlResponse> Responses
        {
            get => Get<IConcurrentObservableCollection<OnScreenControlResponse>>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the current value for the declared property Features.
        /// </summary>
        public IConcurrentObservableCollection<MenuItemViewModelBase> Features
        {
            get => Get<IConcurrentObservableCollection<MenuItemViewModelBase>>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the current value for the declared property HasFeatures.
        /// </summary>
        public bool HasFeatures
        {
            // Set by the owning module from the on-screen control items alone, not from the items
            // in Features of other sources.
            get => Get<bool>();
            set => Set(value);
        }


        /// <summary>
        /// Removes the supplied <see cref="OnScreenControlResponse"/>.
        /// </summary>
        /// <param name="response">The <see cref="OnScreenControlResponse"/> to remove.</param>
        public void RemoveResponse(OnScreenControlResponse response)
        {
            // A null response is ignored instead of passed to the collection.
            if (response != null)
            {
                Responses.Remove(response);
            }
        }

        public void AddResponse(OnScreenControlResponse response)
        {
            // A null response is ignored, so Responses never holds null entries added through this
            // method.
            if (response != null)
            {
                Responses.Add(response);
            }
        }
    }
}
