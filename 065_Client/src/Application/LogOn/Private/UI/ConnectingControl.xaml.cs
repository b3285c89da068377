using System.Windows.Controls;

namespace Client.Application.LogOn.Private.UI
{
	/// <summary>
	///     Interaction logic for ConnectingControl.xaml
	/// </summary>
	public partial class ConnectingControl : UserControl
	{
		/// <summary>
		/// Loads the XAML markup. The control has no other code.
		/// </summary>
		public ConnectingControl()
		{
			InitializeComponent();
		}
	}
}
