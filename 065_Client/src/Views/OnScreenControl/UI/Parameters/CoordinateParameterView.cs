/*
 * Parameter control for coordinates with no behaviour of its own; its static constructor makes WPF
 * look up a style keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class CoordinateParameterView : Control
    {
        static CoordinateParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CoordinateParameterView),
                new FrameworkPropertyMetadata(typeof(CoordinateParameterView)));
        }
    }
}
