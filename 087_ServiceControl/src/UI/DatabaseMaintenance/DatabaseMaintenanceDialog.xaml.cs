/*
 * Code-behind for the maintenance progress window: it refuses to close until the view model
 * reports IsFinished, and it keeps the output text box scrolled to its newest line as text
 * arrives.
 */
namespace ServiceControl.UI.DatabaseMaintenance
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class DatabaseMaintenanceDialog : Window
    {
        public DatabaseMaintenanceDialog()
        {
            InitializeComponent();
        }

        private void DatabaseMaintenanceDialog_OnClosing(object sender, CancelEventArgs e)
        {
            var viewModel = (DatabaseMaintenanceDialogViewModel)DataContext;
            e.Cancel = !viewModel.IsFinished;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            textBox.ScrollToEnd();
        }
    }
}
