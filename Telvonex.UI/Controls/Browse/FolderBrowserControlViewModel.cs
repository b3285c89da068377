using System.Windows.Forms;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Controls.Browse
{
    public class FolderBrowserControlViewModel : ViewModelBase, IFolderBrowserControlViewModel
    {
        private readonly bool showNewFolderButton;

        public FolderBrowserControlViewModel()
            : this(false)
        {
        }

        public FolderBrowserControlViewModel(bool showNewFolderButton)
        {
            this.showNewFolderButton = showNewFolderButton;
            this.BrowseCommand = new RelayCommand(this.Browse);
        }

        public FolderBrowserControlViewModel(IViewService viewService)
            : this(true)
        {
        }

        public string Path
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public ICommand BrowseCommand { get; }

        /// <summary>
        /// Starts in the current path; the path changes only when a folder is chosen.
        /// </summary>
        private void Browse()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = this.Path, ShowNewFolderButton = this.showNewFolderButton })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.Path = dialog.SelectedPath;
                }
            }
        }
    }
}
