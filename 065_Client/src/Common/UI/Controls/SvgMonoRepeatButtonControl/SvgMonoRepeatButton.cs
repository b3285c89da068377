/*
 * Declares a RepeatButton subclass, which raises Click repeatedly while held, adding an
 * IconTemplate dependency property holding a ControlTemplate and a default style keyed by its own
 * type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Common.UI.Controls.SvgMonoRepeatButtonControl
{
    public class SvgMonoRepeatButton : RepeatButton
    {
        public static readonly DependencyProperty IconTemplateProperty;

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This is how custom controls are declared in WPF."
            )]
        static SvgMonoRepeatButton()
        {
            // No default value or callback is given, so IconTemplate starts as null and changing
            // it triggers nothing in this class.
            SvgMonoRepeatButton.IconTemplateProperty = DependencyProperty.Register(
                "IconTemplate",
                typeof(ControlTemplate),
                typeof(SvgMonoRepeatButton)
                );

            // Keying the default style by this type keeps RepeatButton's own style from applying.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SvgMonoRepeatButton),
                new FrameworkPropertyMetadata(typeof(SvgMonoRepeatButton))
                );
        }

        public ControlTemplate IconTemplate
        {
            get { return (ControlTemplate)this.GetValue(SvgMonoRepeatButton.IconTemplateProperty); }
            set { this.SetValue(SvgMonoRepeatButton.IconTemplateProperty, value); }
        }
    }
}
