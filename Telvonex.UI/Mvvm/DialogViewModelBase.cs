using System.Threading.Tasks;
using System.Windows.Input;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A dialog's view model: OK validates, runs OnOkAsync/OnOk and closes with true when they
    /// agree; Cancel and Close end the dialog with false.
    /// </summary>
    public abstract class DialogViewModelBase : WindowViewModelBase, IDialogViewModelBase
    {
        protected DialogViewModelBase()
        {
            this.OkCommand = new RelayCommandAsync(_ => this.ExecuteOkAsync(), this.OnOkCanExecute);
            this.CancelCommand = new RelayCommand(() => this.OnCancel());
            this.CloseCommand = new RelayCommand(() => this.OnCancel());
        }

        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public ICommand CloseCommand { get; }

        protected virtual bool OnOkCanExecute(object parameter)
        {
            return true;
        }

        protected virtual bool OnOk()
        {
            return true;
        }

        protected virtual Task<bool> OnOkAsync()
        {
            return Task.FromResult(this.OnOk());
        }

        protected virtual void OnCancel()
        {
            this.Close(false);
        }

        private async Task ExecuteOkAsync()
        {
            if (!this.Validate())
            {
                return;
            }

            if (await this.OnOkAsync())
            {
                this.Close(true);
            }
        }
    }
}
