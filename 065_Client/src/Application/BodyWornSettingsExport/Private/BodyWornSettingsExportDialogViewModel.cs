/*
 * Dialog view model wrapping one export view model, which it gets from the provider once at
 * construction and exposes for the dialog to bind to.
 */
using System;
using Telvonex.UI.Mvvm;

namespace Client.Application.BodyWornSettingsExport.Private
{
    internal class BodyWornSettingsExportDialogViewModel : DialogViewModelBase, IBodyWornSettingsDialogViewModel
    {
        public BodyWornSettingsExportDialogViewModel(Func<BodyWornSettingsExportViewModel> assetListExportViewModelProvider)
        {
            BodyWornSettingsExportViewModel = assetListExportViewModelProvider.Invoke();
        }

        public BodyWornSettingsExportViewModel BodyWornSettingsExportViewModel { get => Get<BodyWornSettingsExportViewModel>(); set => Set(value); }
    }
}
