using System.Windows.Controls;

namespace Client.Management.Certificates.GlobalSettings.Store
{
	/// <summary>
	/// Interaction logic for CertificateStoreView.xaml
	/// </summary>
	public partial class CertificateStoreView : UserControl
	{
		/// <summary>
		/// Code-behind for the certificate store view; it only loads the XAML, and any behavior
		/// belongs elsewhere.
		/// </summary>
		public CertificateStoreView()
		{
			InitializeComponent();
		}
	}
}
