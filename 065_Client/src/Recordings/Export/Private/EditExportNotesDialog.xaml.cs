/*
 * Code-behind of the notes editing dialog. On load, it places the caret after the existing text
 * and gives the text box keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Common.RenderWindow;

namespace Client.Recordings.Export.Private
{
    public partial class EditExportNotesDialog
    {
        public EditExportNotesDialog()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            NotesTextBox.CaretIndex = NotesTextBox.Text.Length;
            Keyboard.Focus(NotesTextBox);
        }
    }
}
