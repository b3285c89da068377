/*
 * Lookless WPF control that takes its default style, keyed by its own type, from theme resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.CameraFeatures.UI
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
