/*
 * A Calendar subclass that changes mouse handling: it frees mouse capture after clicks and
 * swallows some Shift-clicks.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Telvonex.UI.Components.Controls;

public class CalendarExtended : Calendar
{
	protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
	{
		base.OnPreviewMouseUp(e);

		if (Mouse.Captured is CalendarItem)
		{
			Mouse.Capture(null);
		}
	}

	protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
	{
		base.OnPreviewMouseDown(e);

		// This counts only Shift on its own; Shift with Ctrl held fails the equality test.
		e.Handled = Keyboard.Modifiers == ModifierKeys.Shift && !SelectedDate.HasValue;
	}
}
