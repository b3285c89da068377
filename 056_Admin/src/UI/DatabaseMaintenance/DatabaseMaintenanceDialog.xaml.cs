/*
 * Code-behind for a dialog window that stays open until its view model reports the maintenance
 * work finished, and that keeps its text box scrolled to the newest output.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Admin.UI.DatabaseMaintenance
{
    /// <summary>
    /// Interaction logic for DatabaseMaintenanceDialog.xaml
    /// </summary>
    public partial class DatabaseMaintenanceDialog : Window
    {
        public DatabaseMaintenanceDialog()
        {
            InitializeComponent();
        }

        private void DatabaseMaintenanceDialog_OnClosing(object sender, CancelEventArgs e)
        {
            var viewModel = (DatabaseMaintenanceDialogViewModel) this.DataContext;

            // Cancelling while IsFinished is false blocks closing the window, including from the
            // title-bar button.
            e.Cancel = !viewModel.IsFinished;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            this.textBox.ScrollToEnd();
        }
    }
}
