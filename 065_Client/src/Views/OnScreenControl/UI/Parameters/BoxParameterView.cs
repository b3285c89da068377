/*
 * Parameter control with no behaviour of its own; its static constructor makes WPF look up a style
 * keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class BoxParameterView : Control
    {
        static BoxParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BoxParameterView),
                new FrameworkPropertyMetadata(typeof(BoxParameterView)));
        }
    }
}
