/*
 * Code-behind that only loads the control's XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace Client.LiveView.WorkspaceLiveView.Private.GridIcon
{
	public partial class GridIconControl : UserControl
	{
		public GridIconControl()
		{
			InitializeComponent();
		}
	}
}
