/*
 * Parameter control for option lists with no behaviour of its own; its static constructor makes
 * WPF look up a style keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI.Parameters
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
