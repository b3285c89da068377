/*
 * Custom WPF control whose static constructor makes WPF look up its default style under the
 * MultiOptionParameterView type key.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI
{
    public class MultiOptionParameterView : Control
    {
        static MultiOptionParameterView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MultiOptionParameterView),
                new FrameworkPropertyMetadata(typeof(MultiOptionParameterView)));
        }
    }
}
