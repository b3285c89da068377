/*
 * Backs the asset list dialog: the export view model is built once through the injected factory at
 * construction, and CloseCommand runs DialogResultCommand with true, so closing the dialog always
 * reports a positive result.
 */
using Telvonex.UI.Mvvm;


using System;
using System.Windows.Input;

namespace Client.Application.AssetListExport.Private
{
    internal class AssetListDialogViewModel : DialogViewModelBase, IAssetListDialogViewModel
    {
        public AssetListDialogViewModel(Func<AssetListExportViewModel> assetListExportViewModelProvider)
        {
            AssetListExportViewModel = assetListExportViewModelProvider();

            CloseCommand = new RelayCommand(() =>
                DialogResultCommand.Execute(true));
        }

        public ICommand CloseCommand { get; }

        public AssetListExportViewModel AssetListExportViewModel
        {
            get => Get<AssetListExportViewModel>();
            set => Set(value);
        }
    }
}
