namespace Client.Application.ConnectionFileSettingsExport.Private
{
    using System;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="ShowConnectionFileSettingsExportDialogCommand"/>.
    /// </summary>
    internal interface IShowConnectionFileSettingsExportDialogCommand : System.Windows.Input.ICommand
    {

    }
}
