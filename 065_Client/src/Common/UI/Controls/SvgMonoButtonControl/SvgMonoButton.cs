/*
 * Declares a Button subclass with an IconTemplate dependency property of type ControlTemplate, and
 * points WPF's default style lookup at its own type so a theme style keyed by SvgMonoButton
 * supplies its look.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.SvgMonoButtonControl
{
    public class SvgMonoButton : Button
    {
        public static readonly DependencyProperty IconTemplateProperty;

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This is how custom controls are declared in WPF."
            )]
        static SvgMonoButton()
        {
            // The static constructor runs this before any instance exists, so the property is
            // registered before any GetValue or SetValue call uses it.
            SvgMonoButton.IconTemplateProperty = DependencyProperty.Register(
                "IconTemplate",
                typeof(ControlTemplate),
                typeof(SvgMonoButton)
                );

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SvgMonoButton),
                new FrameworkPropertyMetadata(typeof(SvgMonoButton))
                );
        }

        public ControlTemplate IconTemplate
        {
            get { return (ControlTemplate)this.GetValue(SvgMonoButton.IconTemplateProperty); }
            set { SetValue(SvgMonoButton.IconTemplateProperty, value); }
        }
    }
}
