/*
 * Declares the view model behind a component dialog, which exposes the hosted web page view model
 * and a focus flag that callers can set.
 */
using Telvonex.UI.Mvvm;
using Client.Common.Cache.ComponentWebPages.Control;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.UI.Controls.Web;

namespace Client.ComponentDialog
{
    public interface IComponentDialogViewModel : IDialogViewModelBase
    {
        bool FocusBeforeBrowsing { get; set; }

        IComponentWebPageViewModel ComponentWebPageViewModel { get; }
    }
}
