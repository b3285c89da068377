/*
 * Templated control for multi-option input; the static constructor makes WPF use the theme style
 * keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.OnScreenControl.UI
{
    public class MultiOptionParameterView : Control
    {
        static MultiOptionParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiOptionParameterView),
                new FrameworkPropertyMetadata(typeof(MultiOptionParameterView)));
        }
    }
}
