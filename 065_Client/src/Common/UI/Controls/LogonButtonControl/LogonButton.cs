/*
 * A Button whose static constructor points the default style key at its own type, so WPF looks up
 * a LogonButton style rather than Button's.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.LogonButtonControl
{
    public class LogonButton : Button
    {
        static LogonButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LogonButton),
                new FrameworkPropertyMetadata(typeof(LogonButton)));
        }

        public LogonButton() : base() { }
    }
}
