/*
 * Templated control for text input; the static constructor makes WPF use the style keyed by this
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.OnScreenControl.UI
{
    public class StringParameterView : Control
    {
        static StringParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StringParameterView), new FrameworkPropertyMetadata(typeof(StringParameterView)));
        }
    }
}
