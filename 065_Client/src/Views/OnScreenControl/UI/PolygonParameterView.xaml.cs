/*
 * Custom WPF control whose static constructor makes WPF look up its default style under the
 * PolygonParameterView type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI
{
    public class PolygonParameterView : Control
    {
        static PolygonParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PolygonParameterView),
                new FrameworkPropertyMetadata(typeof(PolygonParameterView)));
        }
    }
}
