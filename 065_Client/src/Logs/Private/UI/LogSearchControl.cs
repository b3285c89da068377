/*
 * WPF control that takes its look from a theme style keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Logs.Private.UI
{
  internal class LogSearchControl : Control
  {
    static LogSearchControl()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(LogSearchControl), new FrameworkPropertyMetadata(typeof(LogSearchControl)));
    }
  }
}
