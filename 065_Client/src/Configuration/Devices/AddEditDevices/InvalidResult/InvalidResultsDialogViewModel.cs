/*
 * Wraps either device result list behind one interface. When that list reports that all rows are
 * fixed, it executes DialogResultCommand with true.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    public class InvalidResultsDialogViewModel : DialogViewModelBase
    {
        public InvalidResultsDialogViewModel(IInvalidDeviceResultsControlViewModel viewModel)
        {
            Parameter.RequiresNotNull(viewModel);

            InvalidResultsViewModel = viewModel;
            // The subscription is made in the constructor, so the event is caught from the
            // dialog's first use.
            InvalidResultsViewModel.AllInvalidDevicesFixed += OnAllInvalidDevicesFixed;
        }

        #region Properties

        public IInvalidDeviceResultsControlViewModel InvalidResultsViewModel
        {
            get { return Get<IInvalidDeviceResultsControlViewModel>(); }
            set { Set(value); }
        }

        #endregion

        #region Event handlers

        void OnAllInvalidDevicesFixed(object sender, EventArgs eventArgs)
        {
            DialogResultCommand.Execute(true);
        }

        #endregion
    }
}
