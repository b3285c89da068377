using Telvonex.UI.Mvvm;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Client.Common.Certificates
{
    /// <summary>
    /// A view model whose task gives the user's answer.
    /// </summary>
    public interface ICertificateWarningWaiter : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// True when the user chose to ignore the warning.
        /// </summary>
        Task<bool> IsWarningIgnoredAsync();
    }
}
