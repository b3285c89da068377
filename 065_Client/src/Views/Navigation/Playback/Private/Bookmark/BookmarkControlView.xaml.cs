/*
 * Code-behind for a UserControl that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Client.Views.Navigation.Playback.Private.Bookmark
{
    public partial class BookmarkControlView : UserControl
    {
        public BookmarkControlView()
        {
            InitializeComponent();
        }
    }
}
