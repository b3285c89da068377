/*
 * Custom WPF control whose static constructor makes WPF look up its default style under the
 * CoordinateParameterView type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI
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
