/*
 * Adjusts calendar mouse input: after a click, mouse capture held by a calendar item is dropped,
 * and Shift-presses are swallowed while no date is selected.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Client.Common.UI.Controls.DateTimePicker
{
	public class CalendarControl : System.Windows.Controls.Calendar
	{
		protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseUp(e);
			if (Mouse.Captured is CalendarItem)
				Mouse.Capture(null);
		}

		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseDown(e);
			e.Handled = (Keyboard.Modifiers == ModifierKeys.Shift) && !SelectedDate.HasValue;
		}
	}
}
