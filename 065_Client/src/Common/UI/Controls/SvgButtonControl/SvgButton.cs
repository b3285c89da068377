/*
 * Declares a Button subclass that holds an icon as a ControlTemplate dependency property and takes
 * its default look from a theme style keyed by its own type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.SvgButtonControl
{
	public class SvgButton : Button
	{
        public static readonly DependencyProperty IconTemplateProperty;

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This is how custom controls are declared in WPF."
            )]
        static SvgButton()
        {
            // Registered without metadata, so IconTemplate defaults to null and setting it only
            // stores the value; nothing here reads it.
            SvgButton.IconTemplateProperty = DependencyProperty.Register(
                "IconTemplate",
                typeof(ControlTemplate),
                typeof(SvgButton)
                );

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SvgButton),
                new FrameworkPropertyMetadata(typeof(SvgButton))
                );
        }

        public ControlTemplate IconTemplate
        {
            // GetValue returns object, and the cast passes for the null default.
            get { return (ControlTemplate)this.GetValue(SvgButton.IconTemplateProperty); }
            set { SetValue(SvgButton.IconTemplateProperty, value); }
        }
	}
}
