/*
 * Code-behind for the bookmark dialog window; selecting all text in the name box on focus lets
 * typing replace the given name at once.
 */
namespace Client.Views.Navigation.Playback.Bookmarks.Private
{
    using System.Windows;

    using Client.Common.RenderWindow;

    public partial class BookmarkDialog : ChromeWindow
    {
        #region Constructors

        public BookmarkDialog()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        private void OnNameGotFocus(object sender, RoutedEventArgs e)
        {
            this.bookmarkNameTextBox.SelectAll();
        }

        #endregion Methods
    }
}
