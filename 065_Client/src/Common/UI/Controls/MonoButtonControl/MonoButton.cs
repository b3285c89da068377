/*
 * Declares a Button subclass whose only added behavior is to make WPF look up its default style
 * under its own type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.MonoButtonControl
{
    public class MonoButton : Button
    {
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This is how custom controls are declared in WPF."
            )]
        static MonoButton()
        {
            // Without this override the control would reuse Button's default style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MonoButton),
                new FrameworkPropertyMetadata(typeof(MonoButton))
                );
        }
    }
}
