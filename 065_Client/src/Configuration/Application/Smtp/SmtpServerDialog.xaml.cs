using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common.RenderWindow;

namespace Client.Configuration.Application.Smtp
{
	public partial class SmtpServerDialog : ChromeWindow
	{
		/// <summary>
		/// Code-behind only loads the XAML layout.
		/// </summary>
		public SmtpServerDialog()
		{
			InitializeComponent();
		}
	}
}
