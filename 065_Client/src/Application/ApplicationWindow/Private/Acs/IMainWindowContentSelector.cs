/*
 * Supplies the view model that the Acs main window shows as its first content.
 */
namespace Client.Application.ApplicationWindow.Private.Acs
{
    using Telvonex.UI.Mvvm;

    public interface IMainWindowContentSelector
    {
        IViewModelBase InitialContent { get; }
    }
}
