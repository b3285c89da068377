/*
 * Parameter control for polygons with no behaviour of its own; its static constructor makes WPF
 * look up a style keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI.Parameters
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
