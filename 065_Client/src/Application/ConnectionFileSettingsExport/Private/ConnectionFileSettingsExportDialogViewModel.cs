/*
 * Dialog view model that creates one connection-file export view model through the supplied
 * factory in its constructor and exposes it as a bindable property.
 */
using System;
using Telvonex.UI.Mvvm;

namespace Client.Application.ConnectionFileSettingsExport.Private
{
    internal class ConnectionFileSettingsExportDialogViewModel : DialogViewModelBase, IConnectionFileSettingsDialogViewModel
    {
        public ConnectionFileSettingsExportDialogViewModel(Func<ConnectionFileSettingsExportViewModel> assetListExportViewModelProvider)
        {
            ConnectionFileSettingsExportViewModel = assetListExportViewModelProvider();
        }

        public ConnectionFileSettingsExportViewModel ConnectionFileSettingsExportViewModel { get => Get<ConnectionFileSettingsExportViewModel>(); set => Set(value); }
    }
}
