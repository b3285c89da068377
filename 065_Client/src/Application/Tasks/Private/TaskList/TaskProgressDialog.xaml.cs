/*
 * Code-behind for a chrome window that shows task progress; closing it without a dialog result
 * minimizes it through its view model instead of closing.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.RenderWindow;

namespace Client.Application.Tasks.Private.TaskList
{
    /// <summary>
    /// Interaction logic for TaskProgressDialog.xaml
    /// </summary>
    public partial class TaskProgressDialog : ChromeWindow
    {
        public TaskProgressDialog()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DialogResult != null)
            {
                return;
            }

            var dataContext = (TaskProgressDialogViewModel)DataContext;
            if (dataContext.MinimizeCommand.CanExecute(null))
            {
                dataContext.MinimizeCommand.Execute(null);
            }

            // This is rechecked after the command runs, so the close goes ahead only if a dialog
            // result was set in the meantime.
            e.Cancel = DialogResult == null;
        }
    }
}
