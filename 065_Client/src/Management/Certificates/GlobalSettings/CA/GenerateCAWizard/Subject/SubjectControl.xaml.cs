using System.Windows.Controls;

namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.Subject
{
	/// <summary>
	/// Interaction logic for SubjectControl.xaml
	/// </summary>
	public partial class SubjectControl : UserControl
	{
		/// <summary>
		/// Subject page view; it only loads the XAML.
		/// </summary>
		public SubjectControl()
		{
			InitializeComponent();
		}
	}
}
