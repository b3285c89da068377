using System.Windows.Controls;

namespace Client.Configuration.LicenseNew.Private
{
	/// <summary>
	/// Interaction logic for OnlineLicensingControl.xaml
	/// </summary>
	public partial class OnlineLicensingControl : UserControl
	{
		public OnlineLicensingControl()
		{
			// Only loads the matching XAML markup; this class adds no logic of its own.
			InitializeComponent();
		}
	}
}
