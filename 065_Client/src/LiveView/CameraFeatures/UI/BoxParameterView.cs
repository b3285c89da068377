/*
 * Lookless WPF control that takes its default style, keyed by its own type, from the theme
 * resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.CameraFeatures.UI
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
