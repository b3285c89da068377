/*
 * A WPF user control whose Loaded handler moves keyboard focus to its search button as soon as the
 * control is shown.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Recording.WorkspaceRecordings.SearchPanel
{
	public partial class RecordingSearchControl : UserControl
	{
		#region Constructors

		public RecordingSearchControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Event handlers

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.SearchButton.Focus();
		}

		#endregion
	}
}
