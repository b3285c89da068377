/*
 * Custom WPF control whose static constructor makes WPF look up its default style under the
 * RangeParameterView type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI
{
    public class RangeParameterView : Control
    {
        static RangeParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RangeParameterView),
                new FrameworkPropertyMetadata(typeof(RangeParameterView)));
        }
    }
}
