/*
 * Command that opens the asset list dialog, owned by the given view model. It asks the provider
 * for the dialog's view model on each execution and is always executable.
 */
namespace Client.Application.AssetListExport.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using System;

    internal class ShowAssetListDialogCommand : IShowAssetListDialogCommand
    {
        private readonly IViewService viewService;
        private readonly Func<IAssetListDialogViewModel> assetListDialogViewModelProvider;
        private readonly IViewModelBase owner;

        public ShowAssetListDialogCommand(IViewService viewService, Func<IAssetListDialogViewModel> assetListDialogViewModelProvider, IViewModelBase owner)
        {
            this.viewService = viewService;
            this.assetListDialogViewModelProvider = assetListDialogViewModelProvider;
            this.owner = owner;

            // Rejects a null owner, since the dialog needs an owner to be shown against.
            Parameter.RequiresNotNull(owner);
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Launching Asset list Dialog");

            // The provider is called here rather than in the constructor, so each opening gets
            // whatever view model the provider returns at that moment.
            this.viewService.ShowDialog<AssetListDialog>(this.owner, assetListDialogViewModelProvider());
        }
    }
}
