namespace Client.Application.AssetListExport.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using System;

    /// <summary>
    /// What callers use of <see cref="ShowAssetListDialogCommand"/>.
    /// </summary>
    internal interface IShowAssetListDialogCommand : System.Windows.Input.ICommand
    {

    }
}
