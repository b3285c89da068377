/*
 * Registers its own type as its default style key, so WPF takes its template from the matching
 * theme style.
 */
namespace Client.Logs.Private;

using System.Windows;
using System.Windows.Controls;

internal class LogSearchControl : Control
{
    static LogSearchControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(LogSearchControl), new FrameworkPropertyMetadata(typeof(LogSearchControl)));
    }
}
