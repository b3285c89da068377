/*
 * Code-behind for the scrubbing overlay; it only loads the control's XAML layout.
 */
using System.Windows.Controls;

namespace Client.Recording.Scrubbing
{
    public partial class ScrubbingOverlayControl : UserControl
    {
        public ScrubbingOverlayControl()
        {
            InitializeComponent();
        }
    }
}
