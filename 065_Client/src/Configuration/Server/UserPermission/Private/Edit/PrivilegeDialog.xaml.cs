/*
 * Code-behind for the privilege dialog. It acquires the shared column settings for this dialog
 * type. It also filters input into the editable combo boxes wired to its handlers, so only
 * positive whole numbers without a leading zero can be typed, and clipboard commands are blocked.
 */
namespace Client.Configuration.Server.UserPermission.Private.Edit
{
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Telvonex.UI;

    using Client.Common.RenderWindow;
    using Client.Configuration.Application.Settings.DialogConfiguration;
    using Client.Properties;

    /// <summary>
    /// Interaction logic for PrivilegeDialog.xaml.
    /// </summary>
    public partial class PrivilegeDialog : ChromeWindow
    {
        /// <summary>
        /// Matches a positive integer with no leading zero: "7" and "10" pass, while "0", "07" and
        /// "" fail.
        /// </summary>
        private const string PtzPriorityRegexPattern = "^[1-9][0-9]*$";

        public PrivilegeDialog()
        {
            // Assigned before InitializeComponent, so it is already set when the markup loads.
            // Being static, it holds the last acquired value for all instances.
            Settings = DialogSettingsFactory.Acquire<PrivilegeDialog>(CreateColumnSettings);
            this.InitializeComponent();
        }

        public static IDialogSettings Settings { get; private set; }

        /// <summary>
        /// Registers the three name columns with their default widths, each marked as required.
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            var editColumnSettings = new DialogSettings();

            editColumnSettings.Register(
                "IOName",
                DefaultColumnWidths.IOPortName,
                required: true);

            editColumnSettings.Register(
                "CameraName",
                DefaultColumnWidths.CameraName,
                required: true);

            editColumnSettings.Register(
                "ViewName",
                DefaultColumnWidths.ViewName,
                required: true);

            return editColumnSettings;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
        }
        
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            var comboBox = sender as ComboBox;

            var caretIndex = GetComboBoxCaretIndex(comboBox);
            // Checks the text as it would read after inserting at the caret. With text "1" and the
            // caret at 1, typing "0" gives "10", which is accepted; with empty text, typing "0"
            // gives "0", which is rejected. Setting Handled cancels the keystroke.
            var newText = comboBox.Text.Insert(caretIndex, e.Text);
            
            Regex regex = new Regex(PtzPriorityRegexPattern);
            e.Handled = !regex.IsMatch(newText);
        }

        private static int GetComboBoxCaretIndex(ComboBox comboBox)
        {
            // Reads the caret from the template's editable text box, so the combo box must be
            // editable and have its template applied.
            var textBox =
                (TextBox)comboBox.Template.FindName("PART_EditableTextBox", comboBox);
            return textBox.CaretIndex;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var comboBox = sender as ComboBox;

            // Allow deletion to empty string
            if (comboBox?.Text == Properties.Resources.None && e.Key == Key.Back)
            {
                // Needed because any digit typed next to the None label fails the number pattern,
                // so the label has to be removed in one step.
                comboBox.Text = string.Empty;
                return;
            }

            // Space is suppressed; all other keys pass through.
            e.Handled = e.Key == Key.Space;
        }

        private void TextBox_PreviewExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // Clipboard commands are blocked because pasted text would not pass through the
            // per-keystroke number check.
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }
    }
}
