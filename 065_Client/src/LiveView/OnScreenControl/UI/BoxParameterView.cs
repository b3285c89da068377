/*
 * Templated control for box input; the static constructor makes WPF use the style keyed by this
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.OnScreenControl.UI
{
    public class BoxParameterView : Control
    {
        static BoxParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BoxParameterView), new FrameworkPropertyMetadata(typeof(BoxParameterView)));
        }
    }
}
