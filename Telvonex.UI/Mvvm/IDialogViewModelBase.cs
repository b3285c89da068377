using System.Windows.Input;

namespace Telvonex.UI.Mvvm
{
    public interface IDialogViewModelBase : IWindowViewModelBase
    {
        ICommand OkCommand { get; }

        ICommand CancelCommand { get; }

        ICommand CloseCommand { get; }
    }
}
