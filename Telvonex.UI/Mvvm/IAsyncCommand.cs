using System.Threading.Tasks;
using System.Windows.Input;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A command whose execution can be awaited (see <see cref="RelayCommandAsync"/>).
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }
}
