using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    /// <summary>
    /// Interaction logic for MediaProfilesDialog.xaml
    /// </summary>
    public partial class MediaProfilesDialog
    {
        public MediaProfilesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This handler is attached to every ListViewItem through the window's item style.
        /// </summary>
        private void ListBoxItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true; // This will prevent the ListboxItem from opening a new dialog
        }
    }
}
