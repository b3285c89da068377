/*
 * Code-behind for the tools panel: after loading its XAML, the constructor sets the run button's
 * caption from a localized resource string.
 */
using System.Windows;
using System.Windows.Controls;
using Admin.Crypto;
using Admin.Data;
using Admin.Properties;
using Telvonex.Core.Exceptions;
using Telvonex.Core.Logging;
using Telvonex.Misc.Crypto;
using Telvonex.Net;

namespace Admin.UI.Tools
{
	/// <summary>
	/// Interaction logic for ToolsControl.xaml
	/// </summary>
	public partial class ToolsControl : UserControl
	{
		public ToolsControl()
		{
			this.InitializeComponent();

            this.RunButton.Content = Properties.Resources.Database_Run;
		}
	}
}
