namespace Client.Configuration.Application.ServerLists.Commands
{
    using System;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Configuration.Application.ServerLists.Commands;
    using Client.Configuration.Application.ServerLists.UI;
    using Telvonex.Core.Logging;

    /// <summary>
    /// What callers use of <see cref="ShowServerListDialogCommand"/>.
    /// </summary>
    public interface IShowServerListDialogCommand : System.Windows.Input.ICommand
    {

    }
}
