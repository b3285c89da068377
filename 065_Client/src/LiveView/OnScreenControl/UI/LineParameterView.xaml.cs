/*
 * Templated control for line input; the static constructor makes WPF use the style keyed by this
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.OnScreenControl.UI
{
    public class LineParameterView : Control
    {
        static LineParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LineParameterView), new FrameworkPropertyMetadata(typeof(LineParameterView)));
        }
    }
}
