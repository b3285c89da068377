/*
 * Holds the code-behind and view model for a dialog that edits export notes, keeping the note text
 * in a bindable Notes property. When the dialog loads, it focuses the notes box with the caret at
 * the end.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common.RenderWindow;

namespace Client.Recordings.Data.Private
{
    /// <summary>
    /// Interaction logic for EditExportNotesDialog.xaml
    /// </summary>
    public partial class EditExportNotesDialog : ChromeWindow
    {
        public EditExportNotesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moving the caret to the end before focusing lets typing append to existing notes instead
        /// of inserting at their start.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            NotesTextBox.CaretIndex = NotesTextBox.Text.Length;
            System.Windows.Input.Keyboard.Focus(NotesTextBox);
        }
    }

    public class EditExportNotesViewModel : DialogViewModelBase
    {
        public static int MaxLength => 1300;

        /// <summary>
        /// Backed by the base class's Get/Set storage rather than a field of this class.
        /// </summary>
        public string Notes
        {
            get => Get<string>();
            set => Set(value);
        }
    }
}
