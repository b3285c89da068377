/*
 * Templated control for coordinate input; the static constructor makes WPF use the style keyed by
 * this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.OnScreenControl.UI
{
    public class CoordinateParameterView : Control
    {
        static CoordinateParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CoordinateParameterView), new FrameworkPropertyMetadata(typeof(CoordinateParameterView)));
        }
    }
}
