using System.Windows;

namespace Client.Common.UI.Controls.Web.Private
{
	/// <summary>
	/// Interaction logic for PromptBoxView.xaml
	/// </summary>
	public partial class PromptBoxView : Client.Common.RenderWindow.ChromeWindow
	{
		/// <summary>
		/// Builds the controls declared in PromptBoxView.xaml; bindings read from the DataContext.
		/// </summary>
		public PromptBoxView()
		{
			InitializeComponent();
		}
	}
}
