using System.Windows.Controls;

namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.Summary
{
	/// <summary>
	/// Interaction logic for SummaryControl.xaml
	/// </summary>
	public partial class SummaryControl : UserControl
	{
		/// <summary>
		/// Summary page view; it only loads the XAML.
		/// </summary>
		public SummaryControl()
		{
			InitializeComponent();
		}
	}
}
