namespace Client.Application.LogOn.Commands
{
    using System;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Application.LogOn.Commands;
    using Client.Application.LogOn.Private.Status;

    /// <summary>
    /// What callers use of <see cref="ShowServerStatusDialogCommand"/>.
    /// </summary>
    public interface IShowServerStatusDialogCommand : System.Windows.Input.ICommand
    {

    }
}
