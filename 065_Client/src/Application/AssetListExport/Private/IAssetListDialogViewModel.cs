namespace Client.Application.AssetListExport.Private
{
    using Telvonex.UI.Mvvm;
    using System;
    using System.Windows.Input;

    /// <summary>
    /// What callers use of <see cref="AssetListDialogViewModel"/>.
    /// </summary>
    internal interface IAssetListDialogViewModel : IDialogViewModelBase
    {
        ICommand CloseCommand { get; }

        AssetListExportViewModel AssetListExportViewModel { get; set; }
    }
}
