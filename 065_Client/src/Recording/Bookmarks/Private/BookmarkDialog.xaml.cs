/*
 * Code-behind for the bookmark dialog window. When the name box gets focus, all its text is
 * selected, so typing replaces the suggested name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Recording.Bookmarks.Private
{
    public partial class BookmarkDialog : ChromeWindow
    {
        public BookmarkDialog()
        {
            InitializeComponent();
        }

        private void OnNameGotFocus(object sender, RoutedEventArgs e)
        {
            this.bookmarkNameTextBox.SelectAll();
        }
    }
}
