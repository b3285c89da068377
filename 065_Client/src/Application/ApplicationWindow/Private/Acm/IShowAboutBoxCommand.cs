namespace Client.Application.ApplicationWindow.Private.Acm
{
    using System;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Common;
    using JetBrains.Annotations;

    /// <summary>
    /// What callers use of <see cref="ShowAboutBoxCommand"/>.
    /// </summary>
    public interface IShowAboutBoxCommand : System.Windows.Input.ICommand
    {

    }
}
