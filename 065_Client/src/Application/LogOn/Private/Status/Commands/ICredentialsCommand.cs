namespace Client.Application.LogOn.Private.Status.Commands
{
    using System;
    using System.Windows.Input;
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="CredentialsCommand"/>.
    /// </summary>
    internal interface ICredentialsCommand : System.Windows.Input.ICommand
    {

    }
}
