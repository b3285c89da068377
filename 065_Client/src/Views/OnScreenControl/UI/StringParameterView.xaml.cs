/*
 * Custom WPF control whose static constructor makes WPF look up its default style under the
 * StringParameterView type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI
{
    public class StringParameterView : Control
    {
        static StringParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(StringParameterView),
                new FrameworkPropertyMetadata(typeof(StringParameterView)));
        }
    }
}
