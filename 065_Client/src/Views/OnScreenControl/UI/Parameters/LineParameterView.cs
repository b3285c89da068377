using System.Windows;
using System.Windows.Controls;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class LineParameterView : Control
    {
        static LineParameterView()
        {
            // Makes WPF use the theme style keyed to this type; without it nothing renders.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LineParameterView),
                new FrameworkPropertyMetadata(typeof(LineParameterView)));
        }
    }
}
