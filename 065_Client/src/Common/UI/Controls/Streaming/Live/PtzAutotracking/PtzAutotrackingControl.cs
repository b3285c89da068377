/*
 * A templated WPF control with no logic; its static constructor sets the default style key to its
 * own type, so a theme style supplies its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.Streaming.Live.PtzAutotracking
{
    public class PtzAutotrackingControl : Control
    {
        static PtzAutotrackingControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PtzAutotrackingControl),
                new FrameworkPropertyMetadata(typeof(PtzAutotrackingControl)));
        }
    }
}
