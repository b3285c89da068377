/*
 * Holds aux device result rows in an observable list and raises AllInvalidDevicesFixed whenever a
 * change leaves that list empty. For each incoming operation result, RemoveResults and
 * UpdateResults find the matching row through GetViewModelOf. RemoveResults drops that row, and
 * UpdateResults rewrites its device and result in place. Results that match no row are ignored.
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

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    public class InvalidAuxDeviceResultsControlViewModel : ViewModelBase, IInvalidDeviceResultsControlViewModel
    {
        public InvalidAuxDeviceResultsControlViewModel(IList<InvalidAuxResultViewModel> invalidResults)
        {
            Parameter.RequiresNotNull(invalidResults);
            // The list must be non-null and non-empty, so the event can only come from later
            // removals.
            Parameter.Requires(invalidResults.Any());

            // The rows are copied into a new ObservableCollection, so changes to the caller's list
            // are not seen here.
            InvalidResults = new ObservableCollection<InvalidAuxResultViewModel>(invalidResults);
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

        public ObservableCollection<InvalidAuxResultViewModel> InvalidResults { get; private set; }

        public IEnumerable<AuxDeviceViewModel> SelectedInvalidDevices
        {
            // This is evaluated lazily on each read. Every enumeration wraps each selected row's
            // AuxDevice in a new AuxDeviceViewModel, so callers get fresh wrappers rather than the
            // rows.
            get { return InvalidResults.Where(invalidDevice => invalidDevice.IsSelected).Select(invalidDevice => new AuxDeviceViewModel(invalidDevice.AuxDevice)); }
        }

        public void RemoveResults(IEnumerable<AuxDeviceOperationResult> results)
        {
            foreach (var operationResult in results)
            {
                var viewModel = GetViewModelOf(operationResult.AuxDevice);
                if (viewModel != null)
                {
                    // Each removal raises CollectionChanged, so the removal that empties the list
                    // fires the event while the loop is still running. Any results left after that
                    // find no row.
                    InvalidResults.Remove(viewModel);
                }
            }
        }

        public void UpdateResults(IEnumerable<AuxDeviceOperationResult> results)
        {
            foreach (var operationResult in results)
            {
                var viewModel = GetViewModelOf(operationResult.AuxDevice);
                if (viewModel != null)
                {
                    // A different AuxDevice makes the row notify all its properties, while
                    // assigning an equal Result does nothing.
                    viewModel.AuxDevice = operationResult.AuxDevice;
                    viewModel.Result = operationResult.Result;
                }
            }
        }

        /// <summary>
        /// Gets a view model which is associated with the specified <paramref name="auxDevice"/>.
        /// </summary>
        /// <param name="auxDevice">The auxDevice.</param>
        /// <returns>The matching view model or null if no match is found.</returns>
        private InvalidAuxResultViewModel GetViewModelOf(AuxDevice auxDevice)
        {
            // A non-empty tag is decisive: if no row carries it, the method returns null without
            // trying id or address. Rows built for devices without an Id get a new tag.
            if (auxDevice.ClientTag != Guid.Empty)
            {
                return InvalidResults.SingleOrDefault(vm => vm.AuxDevice.ClientTag == auxDevice.ClientTag);
            }

            // SingleOrDefault throws if two rows share the server and id.
            var viewModel = InvalidResults.SingleOrDefault(vm => vm.AuxDevice.ServerId == auxDevice.ServerId && vm.AuxDevice.Id == auxDevice.Id);
            if (viewModel != null)
            {
                return viewModel;
            }

            // Example: a device with an empty tag, server S and an id that no row has ends up
            // here. It then matches the row on server S with the same main address.
            return InvalidResults.SingleOrDefault(vm => vm.AuxDevice.ServerId == auxDevice.ServerId && vm.AuxDevice.DeviceConnection.MainAddress == auxDevice.DeviceConnection.MainAddress);
        }

        private void InvalidResultsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This holds for any change that empties the list, including a Clear.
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
