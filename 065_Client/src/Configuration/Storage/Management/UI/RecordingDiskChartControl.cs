namespace Client.Configuration.Storage.Management.UI
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// RecordingDiskChartControl class
    /// </summary>
    public class RecordingDiskChartControl : Control
    {
	    /// <summary>
	    /// Initializes static members of the <see cref="RecordingDiskChartControl"/> class.
	    /// Static constructor
	    /// </summary>
	    static RecordingDiskChartControl()
        {
            // Without this override the control would take the default style of Control and show
            // nothing; the key makes WPF look up a theme style keyed on this type, which must
            // exist in the theme dictionary.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RecordingDiskChartControl), new FrameworkPropertyMetadata(typeof(RecordingDiskChartControl)));
        }
    }
}
