namespace Client.Application.LogOn.Commands
{
    using System;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Common;

    /// <summary>
    /// What callers use of <see cref="ShowClientProxyDialogCommand"/>.
    /// </summary>
    internal interface IShowClientProxyDialogCommand : System.Windows.Input.ICommand
    {

    }
}
