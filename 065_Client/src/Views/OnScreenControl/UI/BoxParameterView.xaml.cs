/*
 * Custom WPF control whose static constructor makes WPF look up its default style under the
 * BoxParameterView type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI
{
    public class BoxParameterView : Control
    {
        static BoxParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(BoxParameterView),
                new FrameworkPropertyMetadata(typeof(BoxParameterView)));
        }
    }
}
