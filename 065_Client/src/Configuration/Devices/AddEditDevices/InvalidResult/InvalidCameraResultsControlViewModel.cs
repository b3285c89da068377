using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Converters;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    public class InvalidCameraResultsControlViewModel : ViewModelBase, IInvalidDeviceResultsControlViewModel
    {
        public InvalidCameraResultsControlViewModel(IList<InvalidResultViewModel> invalidResults)
        {
            Parameter.RequiresNotNull(invalidResults);
            // At least one row is required, because the event below fires only when a change
            // leaves the list empty.
            Parameter.Requires(invalidResults.Any());

            InvalidResults = new ObservableCollection<InvalidResultViewModel>(invalidResults);
            InvalidResults.CollectionChanged += InvalidResultsCollectionChanged;
        }

        #region IInvalidDeviceResultsControlViewModel

        public event EventHandler AllInvalidDevicesFixed;

        #endregion

        public ObservableCollection<InvalidResultViewModel> InvalidResults { get; private set; }

        /// <summary>
        /// Any collection change that empties the list raises AllInvalidDevicesFixed, which the
        /// dialog uses to close itself.
        /// </summary>
        private void InvalidResultsCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (!InvalidResults.Any())
            {
                RaiseEvent(AllInvalidDevicesFixed, EventArgs.Empty);
            }
        }

        private void RaiseEvent<T>(EventHandler handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
