/*
 * Camera edit window that opens with the name box focused and its text selected, and sizes its
 * height to its content once loaded.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.UIDispatcher;
using Client.Common.RenderWindow;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Configuration.Cameras.CameraConfiguration;

public partial class CameraDialog : ChromeWindow
{
	public CameraDialog()
	{
		InitializeComponent();
		FocusManager.SetFocusedElement(this, nameTextBox);
		// Selecting the text is queued on the UI dispatcher instead of run inline.
		ServiceLocator.Get<IDispatcherService>().BeginDispatchOnUIThread(delegate
		{
			nameTextBox.SelectAll();
		});
	}

	private void Window_Loaded(object sender, RoutedEventArgs e)
	{
		base.SizeToContent = SizeToContent.Height;
	}
}
