namespace Client.Views.Tab.Playback.Bookmark
{
    public partial class BookmarkControlView
    {
        /// <summary>Initializes a new instance of <see cref="BookmarkControlView"/>.</summary>
        public BookmarkControlView()
        {
            // Loads the XAML; the two-way binding unchecks the toggle when the popup closes.
            this.InitializeComponent();
        }
    }
}
