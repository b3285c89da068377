/*
 * Code-behind for the window that hosts the CA generation wizard; it only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.RenderWindow;

namespace Client.Management.Certificates.GlobalSettings.CA.GenerateCAWizard
{
	/// <summary>
	/// Interaction logic for GenerateCaWizardDialog.xaml
	/// </summary>
	internal partial class GenerateCaWizardDialog : ChromeWindow
	{
		public GenerateCaWizardDialog()
		{
			InitializeComponent();
		}
	}
}
