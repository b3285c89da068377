/*
 * Parameter control for numeric ranges with no behaviour of its own; its static constructor makes
 * WPF look up a style keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class RangeParameterView : Control
    {
        static RangeParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RangeParameterView),
                new FrameworkPropertyMetadata(typeof(RangeParameterView)));
        }
    }
}
