/*
 * Lookless WPF control that takes its default style, keyed by its own type, from the theme
 * resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.CameraFeatures.UI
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
