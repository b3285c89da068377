using System.Windows.Controls;
using System.Windows.Input;


namespace Client.Views.Add.Plugin.Private
{
	/// <summary>
	/// Interaction logic for PluginNavigationView.xaml
	/// </summary>
	public partial class PluginNavigationView : UserControl
	{
		public PluginNavigationView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clicking on empty space of the list clears the selection.
		/// </summary>
		private void ListBox_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var list = (ListBox)sender;

			// Test if the mouse was pressed over the Listbox control
			// or in the padding area (blank space) of the Listbox
			if (list.InputHitTest(e.GetPosition(list)) is ScrollViewer)
			{
				list.SelectedItem = null;
			}
		}
	}
}
