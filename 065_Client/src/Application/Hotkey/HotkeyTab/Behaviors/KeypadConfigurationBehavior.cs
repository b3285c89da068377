/*
 * Records keypad buttons into a hotkey text box while editing. Keypad presses append to a list of
 * button codes, except that a direct key both replaces the list and is replaced by the next press.
 * Delete and Backspace on the keyboard clear the list or drop its last button. Each change
 * converts the list to a pattern, checks it for conflicts, and hands the results to the UI thread.
 * The keypad service is paused during editing, and the list is cleared at both its start and end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey.Private;
using Client.Application.Hotkey.Settings;
using Client.Properties;

namespace Client.Application.Hotkey.HotkeyTab.Behaviors
{
    using InputDevice = Client.Application.Hotkey.Settings.InputDevice;
	public class KeypadConfigurationBehavior : BehaviorBase<HotkeyTextBoxControl>
	{
		private readonly IDispatcherService dispatcherService;
		private readonly IHotkeyValidator hotkeyValidator;
		/// <summary>
		/// Keypad buttons stored as their integer codes, cast back to KEYPAD_BUTTON when inspected.
		/// </summary>
		private readonly List<int> inputKeys = new List<int>();
		private readonly IKeypadService keypadService;
		private readonly IHotkeyNameService hotkeyNameService;

		private HotkeyModel hotkeyModel;

		public KeypadConfigurationBehavior()
		{
			dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
			hotkeyValidator = ServiceResolver.Resolve<IHotkeyValidator>();
			keypadService = ServiceResolver.Resolve<IKeypadService>();
			hotkeyNameService = ServiceResolver.Resolve<IHotkeyNameService>();
		}

		protected override void Initialize()
		{
			base.Initialize();

			AssociatedObject.PreviewKeyDown += OnKeyDown;
			AssociatedObject.EditingStarted += OnEditingStarted;
			AssociatedObject.EditingFinished += OnEditingFinished;
			TelvonexKeypad.KeyDown += OnKeypadKeyDown;
			if (this.AssociatedObject.DataContext is HotkeyViewModel hotkeyViewModel)
			{
				this.hotkeyModel = hotkeyViewModel.Hotkey;
			}
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();

			AssociatedObject.PreviewKeyDown -= OnKeyDown;
			AssociatedObject.EditingStarted -= OnEditingStarted;
			AssociatedObject.EditingFinished -= OnEditingFinished;
			TelvonexKeypad.KeyDown -= OnKeypadKeyDown;
			keypadService.IsPaused = false;
		}

		private void OnKeypadKeyDown(object sender, KeypadEventArgs e)
		{
			if (KeypadHelper.IsDirectKey(e.Key))
			{
				inputKeys.Clear();
			}

			// For example, a direct key D followed by an ordinary key K leaves [K], while K1 then
			// K2 gives [K1, K2].
			if (inputKeys.Any() && KeypadHelper.IsDirectKey((TelvonexJoystickModuleLib.KEYPAD_BUTTON)inputKeys.FirstOrDefault()))
			{
				inputKeys.Clear();
			}

			inputKeys.Add((int)e.Key);
			UpdateTextBoxRenamePattern();
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Delete does not return, but the Back check that follows cannot match, so only one
			// branch runs.
			if (e.Key == Key.Delete)
			{
				inputKeys.Clear();
				UpdateTextBoxRenamePattern();
				e.Handled = true;
			}

			if (e.Key == Key.Back)
			{
				if (inputKeys.Any())
				{
					inputKeys.RemoveAt(inputKeys.Count - 1);
				}

				UpdateTextBoxRenamePattern();
				e.Handled = true;
			}
		}

		private void OnEditingStarted(object sender, System.EventArgs e)
		{
			inputKeys.Clear();
			keypadService.IsPaused = true;
		}

		private void OnEditingFinished(object sender, System.EventArgs e)
		{
			inputKeys.Clear();
			keypadService.IsPaused = false;
		}

		private void UpdateTextBoxRenamePattern()
		{
			string pattern = KeypadHelper.ConvertToString(inputKeys);
			string errorMessage = string.Empty;
			HotkeyModel conflictedHotkey = hotkeyValidator.GetConflictedHotkey(pattern, InputDevice.Keypad, hotkeyModel);
			if (conflictedHotkey != null)
			{
				errorMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Hotkey_Validation_ConflictedPattern_ErrorMessage, hotkeyNameService.GetActionName(conflictedHotkey));
			}

			// pattern and errorMessage are computed before dispatch and captured by the lambdas,
			// so later changes to inputKeys do not alter what is shown; the conflict update is
			// queued before the text update.
			dispatcherService.DispatchOnUIThread(() =>
			{
				if (this.AssociatedObject.DataContext is HotkeyViewModel hotkeyViewModel)
				{
					hotkeyViewModel.ConflictedHotkey = conflictedHotkey;
				}
			});

			dispatcherService.DispatchOnUIThread(() =>
			{
				this.AssociatedObject.UpdateRenamePattern(pattern, true, errorMessage);
			});
		}
	}
}
