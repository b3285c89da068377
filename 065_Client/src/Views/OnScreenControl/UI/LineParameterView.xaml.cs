/*
 * Custom WPF control whose static constructor makes WPF look up its default style under the
 * LineParameterView type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI
{
    public class LineParameterView : Control
    {
        static LineParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LineParameterView),
                new FrameworkPropertyMetadata(typeof(LineParameterView)));
        }
    }
}
