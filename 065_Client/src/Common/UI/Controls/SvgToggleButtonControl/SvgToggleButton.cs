/*
 * Declares a ToggleButton subclass that adds an IconTemplate dependency property holding a
 * ControlTemplate and takes its default look from a theme style keyed by its own type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Common.UI.Controls.SvgToggleButtonControl
{
    public class SvgToggleButton : ToggleButton
    {
        public static readonly DependencyProperty IconTemplateProperty;

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This is how custom controls are declared in WPF."
            )]
        static SvgToggleButton()
        {
            // The registered name "IconTemplate" has to match the wrapper property's name, since
            // XAML and bindings reach the value through the DependencyProperty rather than the CLR
            // accessors.
            SvgToggleButton.IconTemplateProperty = DependencyProperty.Register(
                "IconTemplate",
                typeof(ControlTemplate),
                typeof(SvgToggleButton)
                );

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SvgToggleButton),
                new FrameworkPropertyMetadata(typeof(SvgToggleButton))
                );
        }

        public ControlTemplate IconTemplate
        {
            get { return (ControlTemplate)GetValue(SvgToggleButton.IconTemplateProperty); }
            set { SetValue(SvgToggleButton.IconTemplateProperty, value); }
        }
    }
}
