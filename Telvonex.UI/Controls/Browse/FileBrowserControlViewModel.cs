using System.Windows.Input;
using Microsoft.Win32;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Controls.Browse
{
    /// <summary>
    /// The file picked in a <see cref="FileBrowserControl"/>: typed in, or chosen in the open file dialog (with the
    /// filter given, starting at the current file).
    /// </summary>
    public class FileBrowserControlViewModel : ViewModelBase
    {
        public FileBrowserControlViewModel()
        {
            this.BrowseCommand = new RelayCommand(this.Browse);
        }

        public string FilePath
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// The open file dialog's filter ("Text|*.txt|All|*.*").
        /// </summary>
        public string Filter { get; set; }

        public ICommand BrowseCommand { get; }

        private void Browse()
        {
            var dialog = new OpenFileDialog { Filter = this.Filter ?? string.Empty, FileName = this.FilePath ?? string.Empty };
            if (dialog.ShowDialog() == true)
            {
                this.FilePath = dialog.FileName;
            }
        }
    }
}
