/*
 * Code-behind for a resizable chrome dialog whose load and toggle handlers put the keyboard caret
 * at the end of the custom path text box.
 */
namespace Client.Management.CollectData.Private.UI
{
    using System.Windows;

    using Telvonex.UI;

    using Client.Common.RenderWindow;

    /// <summary>
    /// Interaction logic for CollectDataDialog.xaml.
    /// </summary>
    public partial class CollectDataDialog : ChromeWindow
    {
        public CollectDataDialog()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            // Move caret at the end of the line
            this.CustomPathTextBox.SelectionStart = this.CustomPathTextBox.Text.Length;
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            // Focus comes first so the user can type straight after checking the toggle, with the
            // caret placed after any existing text.
            this.CustomPathTextBox.Focus();
            this.CustomPathTextBox.SelectionStart = this.CustomPathTextBox.Text.Length;
        }
    }
}
