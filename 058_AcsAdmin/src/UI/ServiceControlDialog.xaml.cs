/*
 * Code-behind for the service control dialog, which sets the save button's text and limits the
 * window's height once it loads.
 */
namespace AcsAdmin.UI
{
	using System.Windows;
	using System.Windows.Controls;

	using Telvonex.UI;

	/// <summary>
	/// Interaction logic for ServiceControlDialog.xaml
	/// </summary>
	public partial class ServiceControlDialog : Window
	{
		public ServiceControlDialog()
		{
			this.InitializeComponent();

			this.SaveShieldButton.Content = Properties.Resources.ServiceControlDialog_Save;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// For example, a 1080-pixel-high primary screen caps the window at 810 pixels.
			this.MaxHeight = SystemParameters.PrimaryScreenHeight * 0.75;
			this.SetupResizing();
		}
	}
}
