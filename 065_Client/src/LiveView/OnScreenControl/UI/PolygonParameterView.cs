/*
 * Templated control for polygon input; the static constructor makes WPF use the style keyed by
 * this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.OnScreenControl.UI
{
    public class PolygonParameterView : Control
    {
        public PolygonParameterView()
        {
        }

        static PolygonParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PolygonParameterView), new FrameworkPropertyMetadata(typeof(PolygonParameterView)));
        }
    }
}
