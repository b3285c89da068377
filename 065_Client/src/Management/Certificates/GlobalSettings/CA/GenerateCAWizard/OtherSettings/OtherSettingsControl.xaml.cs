/*
 * Code-behind for the wizard page that chooses the encryption method; it only loads its XAML
 * content.
 */
using System.Windows.Controls;

namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard.OtherSettings
{
	/// <summary>
	/// Interaction logic for OtherSettingsControl.xaml
	/// </summary>
	public partial class OtherSettingsControl : UserControl
	{
		public OtherSettingsControl()
		{
			InitializeComponent();
		}
	}
}
