/*
 * Supplies the view model that the Acm main window shows as its first content.
 */
namespace Client.Application.ApplicationWindow.Private.Acm
{
    using Telvonex.UI.Mvvm;

    public interface IMainWindowContentSelector
    {
        IViewModelBase InitialContent { get; }
    }
}
