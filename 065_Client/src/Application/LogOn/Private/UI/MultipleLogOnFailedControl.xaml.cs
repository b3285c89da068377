using System.Windows.Controls;

namespace Client.Application.LogOn.Private.UI
{
	/// <summary>
	///     Interaction logic for MultipleLogOnFailedControl.xaml
	/// </summary>
	public partial class MultipleLogOnFailedControl : UserControl
	{
		/// <summary>
		/// Loads the XAML markup. The control has no other code.
		/// </summary>
		public MultipleLogOnFailedControl()
		{
			this.InitializeComponent();
		}
	}
}
