namespace Client.Application.LogOn.Commands
{
    using CA.Core.Net;
    using Client.Application.LogOn.Commands;
    using Client.Application.NewsDesk;
    using JetBrains.Annotations;

    /// <summary>
    /// What callers use of <see cref="OpenNewsDeskTabCommand"/>.
    /// </summary>
    internal interface IOpenNewsDeskTabCommand : System.Windows.Input.ICommand
    {

    }
}
