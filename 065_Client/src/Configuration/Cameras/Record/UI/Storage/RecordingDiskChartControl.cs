/*
 * Declares a WPF custom control with no logic of its own; the static constructor makes WPF look up
 * its default style by this type instead of by Control.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
  public class RecordingDiskChartControl : Control
  {
    [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are declared in WPF.")]
    static RecordingDiskChartControl()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(RecordingDiskChartControl), new FrameworkPropertyMetadata(typeof(RecordingDiskChartControl)));
    }
  }
}
