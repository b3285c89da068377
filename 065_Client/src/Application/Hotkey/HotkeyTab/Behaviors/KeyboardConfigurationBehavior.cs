/*
 * Builds a keyboard hotkey pattern in a hotkey text box from key presses while editing. OnKeyDown
 * keeps an ordered list of pressed keys under combination rules. After each change,
 * UpdateTextBoxRenamePattern turns the list into text, decides whether it is complete, and checks
 * it for conflicts with other hotkeys. The keyboard service is paused while editing, and finishing
 * clears the list and announces the hotkey change.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey.Private;
using Client.Application.Hotkey.Settings;
using Client.Properties;

namespace Client.Application.Hotkey.HotkeyTab.Behaviors
{
    using InputDevice = Client.Application.Hotkey.Settings.InputDevice;
	public class KeyboardConfigurationBehavior : BehaviorBase<HotkeyTextBoxControl>
	{
		private readonly IKeyboardService keyboardService;
		/// <summary>
		/// Ordered keys of the combination being typed; it persists across key presses until
		/// cleared.
		/// </summary>
		private readonly List<Key> inputKeys = new List<Key>();
		private readonly IHotkeyValidator hotkeyValidator;
		private readonly IHotkeyService hotkeyService;
		private readonly IHotkeyNameService hotkeyNameService;

		private HotkeyModel hotkeyModel;

		public KeyboardConfigurationBehavior()
		{
			keyboardService = ServiceResolver.Resolve<IKeyboardService>();
			hotkeyValidator = ServiceResolver.Resolve<IHotkeyValidator>();
			hotkeyService = ServiceResolver.Resolve<IHotkeyService>();
			hotkeyNameService = ServiceResolver.Resolve<IHotkeyNameService>();
		}

		protected override void Initialize()
		{
			base.Initialize();

			AssociatedObject.PreviewKeyDown += OnKeyDown;
			AssociatedObject.EditingFinished += OnEditingFinished;
			AssociatedObject.EditingStarted += OnEditingStarted;
			if (this.AssociatedObject.DataContext is HotkeyViewModel hotkeyViewModel)
			{
				this.hotkeyModel = hotkeyViewModel.Hotkey;
			}
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();

			AssociatedObject.PreviewKeyDown -= OnKeyDown;
			AssociatedObject.EditingFinished -= OnEditingFinished;
			AssociatedObject.EditingStarted -= OnEditingStarted;
			keyboardService.IsPaused = false;
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Held-key repeats and keys that HotkeyInvalidKeys rejects are ignored and left
			// unhandled.
			if (e.IsRepeat || HotkeyInvalidKeys.IsInvalidKey(e))
			{
				return;
			}

			Key key = RetrieveKey(e);

			if (key == Key.Delete)
			{
				inputKeys.Clear();
				UpdateTextBoxRenamePattern();
				e.Handled = true;
				return;
			}

			if (key == Key.Back)
			{
				if (inputKeys.Any())
				{
					inputKeys.RemoveAt(inputKeys.Count - 1);
				}

				UpdateTextBoxRenamePattern();
				e.Handled = true;
				return;
			}

			// A Ctrl key or a direct key always starts a new combination containing only itself.
			if (IsControlKey(key))
			{
				inputKeys.Clear();
				inputKeys.Add(key);
				UpdateTextBoxRenamePattern();
				e.Handled = true;
				return;
			}

			if (HotkeyDirectKeys.IsDirectKey(key))
			{
				inputKeys.Clear();
				inputKeys.Add(key);
				UpdateTextBoxRenamePattern();
				e.Handled = true;
				return;
			}

			if (IsShiftOrAlt(key))
			{
				// Keeps Ctrl, Ctrl+Shift or Ctrl+Alt and appends; otherwise the list restarts.
				// Examples: [Ctrl]+Shift gives [Ctrl, Shift]; [Ctrl, Shift]+Alt gives [Ctrl,
				// Shift, Alt]; [Ctrl, Shift]+Shift gives [Shift]; an empty list plus Alt gives
				// [Alt], since FirstOrDefault returns Key.None.
				if (inputKeys.Count > 2 ||
					!IsControlKey(inputKeys.FirstOrDefault()) ||
					inputKeys.Count == 2 && !IsShiftOrAlt(inputKeys[1]) ||
					inputKeys.Count == 2 && inputKeys[1] == key)
				{
					// There can only be Ctrl or Ctrl+Alt or Ctrl+Shift at this point
					inputKeys.Clear();
				}

				inputKeys.Add(key);
				UpdateTextBoxRenamePattern();
				e.Handled = true;
				return;
			}

			// Other keys only extend a started combination that does not begin with a direct key,
			// so [Alt]+A gives [Alt, A], while A on an empty list is ignored and not handled.
			if (inputKeys.Any() && !HotkeyDirectKeys.IsDirectKey(inputKeys.First()))
			{
				inputKeys.Add(key);
				UpdateTextBoxRenamePattern();
				e.Handled = true;
			}
		}

		private static Key RetrieveKey(KeyEventArgs keyEventArgs)
		{
			// An Alt key press arrives as Key.System with SystemKey LeftAlt.
			// Then we need to treat the SystemKey as the Left Alt key.
			if (keyEventArgs.Key == Key.System && keyEventArgs.SystemKey == Key.LeftAlt)
			{
				return keyEventArgs.SystemKey;
			}

			return keyEventArgs.Key;
		}

		private static bool IsShiftOrAlt(Key key)
		{
			return key == Key.LeftAlt || key == Key.RightAlt ||
				key == Key.LeftShift || key == Key.RightShift;
		}

		private void OnEditingStarted(object sender, System.EventArgs e)
		{
			keyboardService.IsPaused = true;
		}

		/// <summary>
		/// Clearing here means the next edit starts from an empty combination.
		/// </summary>
		private void OnEditingFinished(object sender, System.EventArgs e)
		{
			keyboardService.IsPaused = false;
			inputKeys.Clear();
			hotkeyService.SendHotkeyChangedEvent();
		}

		private static bool IsControlKey(Key key)
		{
			return key == Key.LeftCtrl || key == Key.RightCtrl;
		}

		/// <summary>
		/// Modifiers are joined with '+', and after the first non-modifier, later keys are joined
		/// with ','. For [Ctrl, Shift, X, Y] that is CONTROL+SHIFT+ followed by the names of X and
		/// Y split by a comma. A pattern counts as accepted once it holds a non-modifier key or is
		/// empty, so CONTROL alone is not.
		/// </summary>
		private void UpdateTextBoxRenamePattern()
		{
			string renamePattern = string.Empty;
			bool useAcceptDescriptionStyle = false;
			char splitSymbol = '+';
			foreach (Key key in inputKeys.ToList())
			{
				if (string.IsNullOrEmpty(renamePattern))
				{
					renamePattern = GetKeyName(key);
				}
				else
				{
					renamePattern += splitSymbol + GetKeyName(key);
				}

				if (!IsModifierKey(key))
				{
					splitSymbol = ',';
					useAcceptDescriptionStyle = true;
				}
			}

			bool isPatternAccepted = useAcceptDescriptionStyle || string.IsNullOrEmpty(renamePattern);

			string errorMessage = string.Empty;
			HotkeyModel conflictedHotkey = hotkeyValidator.GetConflictedHotkey(renamePattern, InputDevice.Keyboard, hotkeyModel);
			if (conflictedHotkey != null)
			{
				errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.Hotkey_Validation_ConflictedPattern_ErrorMessage, hotkeyNameService.GetActionName(conflictedHotkey));
			}

			if (this.AssociatedObject.DataContext is HotkeyViewModel hotkeyViewModel)
			{
				hotkeyViewModel.ConflictedHotkey = conflictedHotkey;
			}

			this.AssociatedObject.UpdateRenamePattern(renamePattern, isPatternAccepted, errorMessage);
		}

		private static bool IsModifierKey(Key key)
		{
			return key == Key.LeftCtrl || key == Key.RightCtrl ||
				key == Key.LeftShift || key == Key.RightShift ||
				key == Key.LeftAlt || key == Key.RightAlt;
		}

		private static string GetKeyName(Key key)
		{
			switch (key)
			{
				case Key.LeftCtrl:
				case Key.RightCtrl:
					// ModifierKeys.Control prints as Control, so Ctrl shows as CONTROL; Shift and
					// Alt follow the same rule.
					return ModifierKeys.Control.ToString().ToUpper(CultureInfo.InvariantCulture);

				case Key.LeftShift:
				case Key.RightShift:
					return ModifierKeys.Shift.ToString().ToUpper(CultureInfo.InvariantCulture);

				case Key.LeftAlt:
				case Key.RightAlt:
					return ModifierKeys.Alt.ToString().ToUpper(CultureInfo.InvariantCulture);

				default:
					return KeyboardHelper.ConvertToString(key).ToUpper(CultureInfo.InvariantCulture);
			}
		}
	}
}
