using System.Windows;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Shows views for view models: an owner is a view model whose view is shown, or a window.
    /// </summary>
    public interface IViewService
    {
        bool? ShowDialog<TView>(object owner, object viewModel) where TView : Window, new();

        void Show<TView>(object viewModel) where TView : Window, new();

        void Show<TView>(object owner, object viewModel) where TView : Window, new();

        /// <summary>
        /// Shows a window built by the caller (its own DataContext) modally over the owner.
        /// </summary>
        bool? ShowNonMvvmDialog(object owner, Window dialog);

        /// <summary>
        /// Brings the window of a view model shown before to the front; false when none is open.
        /// </summary>
        bool Activate(object viewModel);

        MessageBoxResult ShowMessageBox(object owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);

        MessageBoxResult ShowMessageBox(object owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult);

        bool? ShowOpenFileDialog(object owner, OpenFileDialogSettings settings);

        bool? ShowSaveFileDialog(object owner, SaveFileDialogSettings settings);

        Window FindOwnerWindow(object owner);
    }
}
