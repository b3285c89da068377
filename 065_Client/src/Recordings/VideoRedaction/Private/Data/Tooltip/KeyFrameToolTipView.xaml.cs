/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Recordings.VideoRedaction.Private.Data.Tooltip
{
    /// <summary>
    /// Interaction logic for KeyFrameToolTipView.xaml
    /// </summary>
    public partial class KeyFrameToolTipView : UserControl
    {
        public KeyFrameToolTipView()
        {
            InitializeComponent();
        }
    }
}
