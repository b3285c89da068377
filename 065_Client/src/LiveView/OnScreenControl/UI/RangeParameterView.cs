/*
 * Templated control for range input; the static constructor makes WPF use the style keyed by this
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.OnScreenControl.UI
{
    public class RangeParameterView : Control
    {
        static RangeParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RangeParameterView), new FrameworkPropertyMetadata(typeof(RangeParameterView)));
        }
    }
}
