using System.ComponentModel;
using System.Threading.Tasks;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// What views and services see of a view model: change notification, validation and the
    /// loaded/unloaded life cycle raised by the view.
    /// </summary>
    public interface IViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        bool IsLoaded { get; }

        /// <summary>
        /// The view bound to the view model, null while none is.
        /// </summary>
        IView View { get; }

        bool IsValid { get; }

        bool Validate();

        void OnLoaded();

        void OnUnloaded();

        Task OnLoadedAsync();

        Task OnUnloadedAsync();
    }
}
