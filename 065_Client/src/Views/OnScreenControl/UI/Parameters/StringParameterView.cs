using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class StringParameterView : Control
    {
        static StringParameterView()
        {
            // Makes WPF use the theme style keyed to this type; without it nothing renders.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(StringParameterView),
                new FrameworkPropertyMetadata(typeof(StringParameterView)));
        }
    }
}
