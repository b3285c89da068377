/*
 * Code-behind for the tooltip popup; it only loads the markup.
 */
using System.Windows.Controls.Primitives;

namespace Client.Common.UI.Controls.TimeLine.Private.ToolTip
{
    public partial class ToolTipView : Popup
    {
        public ToolTipView()
        {
            InitializeComponent();
        }
    }
}
