using System.Windows;
using System.Windows.Input;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A view model shown in a window of its own; Close ends that window with a dialog result.
    /// </summary>
    public abstract class WindowViewModelBase : ViewModelBase, IWindowViewModelBase
    {
        protected WindowViewModelBase()
        {
            this.CloseCommand = new RelayCommand(() => this.Close());
        }

        /// <summary>
        /// Set by a view that closes itself with a dialog result; Close goes through it when set.
        /// </summary>
        public ICommand DialogResultCommand { get; set; }

        /// <summary>
        /// The command the window's close button (and the view model's own code) runs: it closes the window; a view model
        /// that closes otherwise sets its own.
        /// </summary>
        public ICommand CloseCommand { get; protected set; }

        public Window ViewOwner => this.View?.FindOwner();

        /// <summary>
        /// A window shown modally takes the dialog result; one shown modelessly is just closed.
        /// </summary>
        public virtual void Close(bool? dialogResult = null)
        {
            if (dialogResult.HasValue && this.DialogResultCommand != null)
            {
                this.DialogResultCommand.Execute(dialogResult.Value);
                return;
            }

            this.CloseWindow(dialogResult);
        }

        private void CloseWindow(bool? dialogResult)
        {
            var window = this.ViewOwner;

            if (window == null)
            {
                return;
            }

            if (dialogResult.HasValue && System.Windows.Interop.ComponentDispatcher.IsThreadModal)
            {
                window.DialogResult = dialogResult;
            }
            else
            {
                window.Close();
            }
        }
    }
}
