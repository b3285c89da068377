/*
 * Code-behind for the event tooltip view; after loading its markup, it fills two star text blocks
 * and a dash text block in code.
 */
using System.Windows.Controls;

namespace Client.Common.UI.Controls.TimeLine.Private.ToolTip
{
    /// <summary>
    /// Interaction logic for EventToolTipView.xaml
    /// </summary>
    public partial class EventToolTipView : UserControl
    {
        public EventToolTipView()
        {
            InitializeComponent();

            StarText1.Text = "*";
            StarText2.Text = "*";
            DashText.Text = "-";
        }
    }
}
