namespace Client.Application.BodyWornSettingsExport.Private
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="ShowBodyWornSettingsExportDialogCommand"/>.
    /// </summary>
    internal interface IShowBodyWornSettingsExportDialogCommand : System.Windows.Input.ICommand
    {

    }
}
