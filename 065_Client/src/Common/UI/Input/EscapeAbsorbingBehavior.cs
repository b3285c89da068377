/*
 * Attached to a window, marks each Escape KeyDown as handled so handlers that skip handled events
 * never see it, except Escape coming from a WebView2 control, which is left unhandled.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Web.WebView2.Wpf;

namespace Client.Common.UI.Input;

internal class EscapeAbsorbingBehavior : Telvonex.UI.Mvvm.BehaviorBase<Window>
{
	protected override void Initialize()
	{
		base.Initialize();
		AssociatedObject.KeyDown += OnKeyDown;
	}

	protected override void Uninitialize()
	{
		base.Uninitialize();
		AssociatedObject.KeyDown -= OnKeyDown;
	}

	private void OnKeyDown(object sender, KeyEventArgs e)
	{
		if (e.Key != Key.Escape || e.OriginalSource is WebView2)
		{
			return;
		}

		e.Handled = true;
	}
}
