namespace Client.Application.LogOn.Commands
{
    using Telvonex.UI.Mvvm;
    using CA.Core.Net;
    using Client.Application.LogOn.Commands;
    using Client.Application.WhatsNew;

    /// <summary>
    /// What callers use of <see cref="OpenWhatsNewPageCommand"/>.
    /// </summary>
    internal interface IOpenWhatsNewPageCommand : System.Windows.Input.ICommand
    {

    }
}
