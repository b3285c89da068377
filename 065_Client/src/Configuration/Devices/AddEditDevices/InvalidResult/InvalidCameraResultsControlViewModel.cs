/*
 * Holds camera device result rows in an observable list and raises AllInvalidDevicesFixed whenever
 * a change leaves it empty. RemoveResults and UpdateResults locate each row for an operation
 * result DTO through GetViewModelOf, and results that match no row are ignored.
 * SelectedInvalidDevices yields the devices held by the selected rows.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Converters;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    public class InvalidCameraResultsControlViewModel : ViewModelBase, IInvalidDeviceResultsControlViewModel
    {
        public InvalidCameraResultsControlViewModel(IList<InvalidResultViewModel> invalidResults)
        {
            Parameter.RequiresNotNull(invalidResults);
            Parameter.Requires(invalidResults.Any());

            // The constructor needs a non-null, non-empty list, and copies it so the rows no
            // longer depend on the caller's collection.
            InvalidResults = new ObservableCollection<InvalidResultViewModel>(invalidResults);
            InvalidResults.CollectionChanged += InvalidResultsCollectionChanged;
        }

        #region IInvalidDeviceResultsControlViewModel

        public event EventHandler AllInvalidDevicesFixed;

        #endregion

        public ICommand EditCommand
        {
            get { return Get<ICommand>(); }
            set { Set(value); }
        }

        public ObservableCollection<InvalidResultViewModel> InvalidResults { get; private set; }

        public IEnumerable<ConfigurableDeviceDto> SelectedInvalidDevices
        {
            // This query runs again on each read. It returns the same device instances that the
            // rows hold, not copies or wrappers.
            get { return InvalidResults.Where(invalidResult => invalidResult.IsSelected).Select(invalidResult => invalidResult.Device); }
        }

        public void RemoveResults(IEnumerable<DeviceOperationResultDto> results)
        {
            foreach (var operationResult in results)
            {
                var viewModel = GetViewModelOf(operationResult.Device);
                if (viewModel != null)
                {
                    // The removal that empties the list fires the event inside the loop. Any later
                    // results then match nothing.
                    InvalidResults.Remove(viewModel);
                }
            }
        }

        /// <summary>
        /// Matched rows stay in the list and have their device and result replaced in place.
        /// </summary>
        public void UpdateResults(IEnumerable<DeviceOperationResultDto> results)
        {
            foreach (var operationResult in results)
            {
                var viewModel = GetViewModelOf(operationResult.Device);
                if (viewModel != null)
                {
                    viewModel.Device = operationResult.Device;
                    viewModel.Result = operationResult.Result;
                }
            }
        }

        private InvalidResultViewModel GetViewModelOf(ConfigurableDeviceDto device)
        {
            // Same matching as the aux-device list: ClientTag if set, else ServerId plus Id, then
            // ServerId plus main address.
            if (device.ClientTag != Guid.Empty)
            {
                // With a tag set, a missing match returns null without any fallback.
                return InvalidResults.SingleOrDefault(vm => vm.Device.ClientTag == device.ClientTag);
            }

            var viewModel = InvalidResults.SingleOrDefault(vm => vm.Device.ServerId == device.ServerId && vm.Device.Id == device.Id);
            if (viewModel != null)
            {
                return viewModel;
            }

            // SingleOrDefault throws InvalidOperationException if several rows share the server
            // and main address.
            return InvalidResults.SingleOrDefault(vm => vm.Device.ServerId == device.ServerId && vm.Device.DeviceConnection.MainAddress == device.DeviceConnection.MainAddress);
        }

        private void InvalidResultsCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // A Clear counts too. Changes that leave rows behind raise nothing.
            if (!InvalidResults.Any())
            {
                RaiseEvent(AllInvalidDevicesFixed, EventArgs.Empty);
            }
        }

        private void RaiseEvent<T>(EventHandler handler, T e) where T : EventArgs
        {
            // A null handler means nothing has subscribed.
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
