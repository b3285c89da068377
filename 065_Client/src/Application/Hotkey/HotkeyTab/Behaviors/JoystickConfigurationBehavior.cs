/*
 * Lets a hotkey text box record a joystick button as its pattern while editing. Each button press
 * replaces the pattern with that single button, and Delete or Backspace clears it. Either way the
 * pattern is checked against other hotkeys, and any conflict is stored on the HotkeyViewModel and
 * shown as an error. The joystick service is paused between EditingStarted and EditingFinished and
 * unpaused again on detach.
 */
using System.Globalization;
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
	public class JoystickConfigurationBehavior : BehaviorBase<HotkeyTextBoxControl>
	{
		private readonly IHotkeyValidator hotkeyValidator;
		private readonly IJoystickService joystickService;
		private readonly IHotkeyNameService hotkeyNameService;

		private HotkeyModel hotkeyModel;

		public JoystickConfigurationBehavior()
		{
			hotkeyValidator = ServiceResolver.Resolve<IHotkeyValidator>();
			joystickService = ServiceResolver.Resolve<IJoystickService>();
			hotkeyNameService = ServiceResolver.Resolve<IHotkeyNameService>();
		}

		protected override void Initialize()
		{
			base.Initialize();

			// JoystickButtonDown is a static event, so the handler must be removed in Uninitialize
			// or the behavior stays subscribed after detaching.
			TelvonexJoystick.JoystickButtonDown += OnButtonDown;
			AssociatedObject.PreviewKeyDown += OnKeyDown;
			AssociatedObject.EditingStarted += OnEditingStarted;
			AssociatedObject.EditingFinished += OnEditingFinished;
			// The edited hotkey is captured once here and passed to the validator as the hotkey
			// being edited; a later DataContext change is not picked up.
			if (this.AssociatedObject.DataContext is HotkeyViewModel hotkeyViewModel)
			{
				this.hotkeyModel = hotkeyViewModel.Hotkey;
			}
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();

			TelvonexJoystick.JoystickButtonDown -= OnButtonDown;
			AssociatedObject.PreviewKeyDown -= OnKeyDown;
			AssociatedObject.EditingStarted -= OnEditingStarted;
			AssociatedObject.EditingFinished -= OnEditingFinished;

			joystickService.IsPaused = false;
		}

		private void OnButtonDown(object sender, JoystickEventArgs e)
		{
			UpdateTextBoxRenamePattern(JoystickHelper.ConvertToString(e.State.ButtonDownIndex));
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Delete || e.Key == Key.Back)
			{
				UpdateTextBoxRenamePattern(string.Empty);
			}
		}

		private void OnEditingStarted(object sender, System.EventArgs e)
		{
			joystickService.IsPaused = true;
		}

		private void OnEditingFinished(object sender, System.EventArgs e)
		{
			joystickService.IsPaused = false;
		}

		private void UpdateTextBoxRenamePattern(string pattern)
		{
			string errorMessage = string.Empty;
			HotkeyModel conflictedHotkey = hotkeyValidator.GetConflictedHotkey(pattern, InputDevice.Joystick, hotkeyModel);
			if (conflictedHotkey != null)
			{
				errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.Hotkey_Validation_ConflictedPattern_ErrorMessage, hotkeyNameService.GetActionName(conflictedHotkey));
			}

			if (this.AssociatedObject.DataContext is HotkeyViewModel hotkeyViewModel)
			{
				hotkeyViewModel.ConflictedHotkey = conflictedHotkey;
			}

			// The pattern is always marked as accepted; only errorMessage reflects a conflict.
			this.AssociatedObject.UpdateRenamePattern(pattern, true, errorMessage);
		}
	}
}
