/*
 * A lookless control whose static constructor points WPF's default style lookup at the theme style
 * keyed by this type.
 */
using System.Windows.Controls;

namespace Client.Common.UI.Controls.TimeLine.TimelineFilter
{
    public class TimelineFilterControlView : Control
    {
        static TimelineFilterControlView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimelineFilterControlView), new System.Windows.FrameworkPropertyMetadata(typeof(TimelineFilterControlView)));
        }
    }
}
