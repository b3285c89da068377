/*
 * Code-behind for the license status control; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace Client.Configuration.LicenseNew.Private
{
	public partial class LicenseStatusControl : UserControl
	{
		public LicenseStatusControl()
		{
			this.InitializeComponent();
		}
	}
}
