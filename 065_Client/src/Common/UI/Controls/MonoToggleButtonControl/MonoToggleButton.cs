/*
 * Declares a ToggleButton subclass whose only change is the default style key, so a theme style
 * keyed by its type sets its look.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Client.Common.UI.Controls.MonoToggleButtonControl
{
	public class MonoToggleButton : ToggleButton
	{
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This is how custom controls are declared in WPF."
            )]
        static MonoToggleButton()
        {
            // Keying on this type keeps ordinary toggle buttons unaffected by that style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MonoToggleButton),
                new FrameworkPropertyMetadata(typeof(MonoToggleButton))
                );
        }

        public MonoToggleButton()
		{
		}
	}
}
