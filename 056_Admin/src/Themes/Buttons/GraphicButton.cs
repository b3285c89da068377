/*
 * Button subclass that takes its default look from a theme style keyed to its own type. It also
 * exposes an icon control template, which is null unless set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Admin.Themes.Buttons
{
    public class GraphicButton : Button
    {
        public static readonly DependencyProperty IconTemplateProperty = DependencyProperty.Register(
            nameof(IconTemplate),
            typeof(ControlTemplate),
            typeof(GraphicButton),
            new PropertyMetadata(null));

        static GraphicButton()
        {
            // Without this override the control would keep the plain Button style rather than the
            // GraphicButton theme style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(GraphicButton),
                new FrameworkPropertyMetadata(typeof(GraphicButton)));
        }

        public ControlTemplate IconTemplate
        {
            get => (ControlTemplate)GetValue(IconTemplateProperty);
            set => SetValue(IconTemplateProperty, value);
        }
    }
}
