using System.Windows.Controls;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Bookmark
{
    /// <summary>
    /// Interaction logic for <see cref="BookmarkActionView"/>.
    /// </summary>
    public partial class BookmarkActionView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarkActionView"/> class.
        /// </summary>
        public BookmarkActionView()
        {
            // Loads the XAML content of this control.
            InitializeComponent();
        }
    }
}
