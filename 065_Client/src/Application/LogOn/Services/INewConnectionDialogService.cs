using Telvonex.UI.Mvvm;
using System.Threading.Tasks;

namespace Client.Application.LogOn.Services
{
    /// <summary>
    /// Shows the dialog that adds a new server connection.
    /// </summary>
    public interface INewConnectionDialogService
    {
        /// <summary>
        /// The owner is the parent that the dialog is shown against.
        /// </summary>
        Task ShowNewConnectionDialogAsync(IViewModelBase owner);
    }
}
