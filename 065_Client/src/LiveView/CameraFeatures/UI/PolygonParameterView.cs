/*
 * Lookless WPF control that takes its default style, keyed by its own type, from the theme
 * resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.CameraFeatures.UI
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
