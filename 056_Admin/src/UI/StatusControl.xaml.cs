/*
 * Builds the status panel and sets the start, stop and restart button labels from localized
 * resources, right after InitializeComponent creates the named buttons.
 */
using System.Diagnostics.CodeAnalysis;
using Admin.UI;

namespace Admin.UI
{
	/// <summary>
	/// Interaction logic for StatusControl.xaml
	/// </summary>
	public partial class StatusControl
	{
		public StatusControl()
		{
			InitializeComponent();
            StartShieldButton.Content = Properties.Resources.StatusControl_Start;
            StopShieldButton.Content = Properties.Resources.StatusControl_Stop;
            RestartShieldButton.Content = Properties.Resources.StatusControl_Restart;
		}
	}
}
