/*
 * Code-behind for the bookmarks list that moves keyboard focus into it on mouse down. When focus
 * is not already inside, the list itself is focused. Once its item containers exist, the container
 * of the selected item is focused as well, so keyboard navigation starts from the selection.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AppWindow = System.Windows.Window;

namespace Client.Recording.Bookmarks
{
    /// <summary>
    /// Interaction logic for BookmarksControl.xaml
    /// </summary>
    public partial class BookmarksControl
    {
        public BookmarksControl()
        {
            InitializeComponent();
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (BookmarksList.IsKeyboardFocusWithin)
                return;

            BookmarksList.Focus();

            // Before containers are generated there is no item to focus, so focus stays on the
            // list.
            if (BookmarksList.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                return;

            ListBoxItem tvi = BookmarksList.ItemContainerGenerator.ContainerFromItem(BookmarksList.SelectedItem) as ListBoxItem;
            if (tvi != null)
                tvi.Focus();
        }
    }
}
