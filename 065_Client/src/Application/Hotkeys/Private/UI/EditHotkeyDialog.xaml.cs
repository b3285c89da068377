/*
 * Edits the key pattern of one hotkey in a dialog and checks it against the other hotkeys before
 * accepting it. Setting Hotkey picks the window title and tells the key pattern handler which
 * device to capture from. For keyboard hotkeys, it also forwards the window's PreviewKeyDown to
 * the keyboard handler and seeds the handler with the current pattern. Loading snapshots the
 * original pattern, subscribes to KeyPatternUpdated and turns the handler's execution mode off;
 * unloading reverses all of this and clears the handler. Each update is copied into the hotkey and
 * validated at once, so errors appear on the bound textbox while typing.
 */
namespace Client.Application.Hotkeys.Private.UI
{
	#region Using Directives

	using System;
	using System.Collections.ObjectModel;

	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;


	using Client.Application.Hotkeys.Private.Data;
	using Client.Common.RenderWindow;
	using Telvonex.DependencyInjection;

	#endregion Using Directives

	public partial class EditHotkeyDialog
	{
		#region Constants and Fields

		/// <summary>
		/// Every new value runs HotkeyChanged, which configures the title and handler for the
		/// hotkey's device.
		/// </summary>
		public static readonly DependencyProperty HotkeyProperty = DependencyProperty.Register(
			"Hotkey",
			typeof(HotkeyDO),
			typeof(EditHotkeyDialog),
			new PropertyMetadata(HotkeyChanged));

		/// <summary>
		/// Passed to HotkeyValidationHelper as the set of existing hotkeys a new pattern is checked
		/// against.
		/// </summary>
		public static readonly DependencyProperty HotkeysProperty =
			DependencyProperty.Register(
				"Hotkeys",
				typeof(ObservableCollection<HotkeyDO>),
				typeof(EditHotkeyDialog));

		/// <summary>
		/// Supplied by the caller; this dialog only configures it, subscribes to it while loaded
		/// and clears it on unload.
		/// </summary>
		private readonly IKeyPatternHandler keyPatternHandler;
		private readonly IHotkeyKeyboardHandler keyboardHandler;

		/// <summary>
		/// Snapshot taken in Window_Loaded, separate from Hotkey.KeyPattern, which
		/// KeyPatternUpdated changes in place; validation compares against it to spot an unchanged
		/// pattern.
		/// </summary>
		private KeyPatternDO originalKeyPattern;

		#endregion Constants and Fields

		#region Constructors and Destructors

		public EditHotkeyDialog(IKeyPatternHandler keyPatternHandler, IHotkeyKeyboardHandler keyboardHandler)
		{
			this.keyPatternHandler = keyPatternHandler;
			this.keyboardHandler = keyboardHandler;

			this.InitializeComponent();
		}

		#endregion Constructors and Destructors

		#region Public Properties

		public HotkeyDO Hotkey
		{
			get
			{
				return (HotkeyDO)this.GetValue(HotkeyProperty);
			}

			set
			{
				this.SetValue(HotkeyProperty, value);
			}
		}

		public ObservableCollection<HotkeyDO> Hotkeys
		{
			get
			{
				return (ObservableCollection<HotkeyDO>)this.GetValue(HotkeysProperty);
			}

			set
			{
				this.SetValue(HotkeysProperty, value);
			}
		}

		#endregion Public Properties

		#region Methods

		/// <summary>
		/// Only the four listed device types are accepted; any other type throws
		/// NotSupportedException. Only the keyboard case hooks PreviewKeyDown, because the other
		/// devices report through the key pattern handler alone.
		/// </summary>
		private static void HotkeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			EditHotkeyDialog instance = (EditHotkeyDialog)d;

			HotkeyDO newHotkey = (HotkeyDO)e.NewValue;

			switch (newHotkey.DeviceType)
			{
				case HotkeyDeviceType.Joystick:
					instance.Title = Properties.Resources.Hotkeys_Joystick_Edit_Title;
					instance.keyPatternHandler.DeviceInConfiguration = HotkeyDeviceType.Joystick;
					break;

				case HotkeyDeviceType.Keypad:
					instance.Title = Properties.Resources.Hotkeys_Keypad_Edit_Title;
					instance.keyPatternHandler.DeviceInConfiguration = HotkeyDeviceType.Keypad;
					break;

				case HotkeyDeviceType.JogShuttle:
					instance.Title = Properties.Resources.Hotkeys_JogShuttle_Edit_Title;
					instance.keyPatternHandler.DeviceInConfiguration = HotkeyDeviceType.JogShuttle;
					break;

				case HotkeyDeviceType.Keyboard:
					instance.Title = Properties.Resources.Hotkeys_Keyboard_Edit_Title;
					instance.keyPatternHandler.DeviceInConfiguration = HotkeyDeviceType.Keyboard;
					instance.PreviewKeyDown += instance.keyboardHandler.KeyDownEventHandler;
                    //reset the textbox of hotkey 
                    instance.keyPatternHandler.SetKeyPattern(newHotkey.KeyPattern.Pattern);
					break;

				default:
					throw new NotSupportedException("The selected device is not supported.");
			}
		}

		/// <summary>
		/// Requires Hotkey to be set before loading, since it is dereferenced here. Execution mode
		/// stays off until Window_Unloaded restores it.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.originalKeyPattern = (KeyPatternDO)this.Hotkey.KeyPattern.Clone();

			this.keyPatternHandler.KeyPatternUpdated += this.KeyPatternUpdated;
			this.keyPatternHandler.IsInExecutionMode = false;
		}

		/// <summary>
		/// Removing the PreviewKeyDown handler is harmless for non-keyboard hotkeys, which never
		/// added it.
		/// </summary>
		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			this.keyPatternHandler.KeyPatternUpdated -= this.KeyPatternUpdated;
			this.PreviewKeyDown -= this.keyboardHandler.KeyDownEventHandler;
			this.keyPatternHandler.IsInExecutionMode = true;
			this.keyPatternHandler.Clear();
		}

		/// <summary>
		/// The first Esc after a pattern was cleared only resets the cleared flag and keeps the
		/// dialog open; a second Esc then closes it.
		/// </summary>
		private void ExecuteEscCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (!this.Hotkey.KeyPattern.IsPatternCleared)
			{
				this.Close();
				return;
			}

			this.Hotkey.KeyPattern.IsPatternCleared = false;
		}

		/// <summary>
		/// On failure the dialog stays open, and ValidateKeyPattern has already marked the textbox
		/// with the error.
		/// </summary>
		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.ValidateKeyPattern() == ValidationResult.Ok)
			{
				this.DialogResult = true;
			}
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Updates for other devices are ignored unless they are tagged Any. The three fields are
		/// copied into the existing KeyPattern object rather than replacing it, so bindings to that
		/// object see the change. The validation result is discarded here; only its error marking
		/// matters.
		/// </summary>
		private void KeyPatternUpdated(object sender, KeyPatternEventArgs e)
		{
			if (this.Hotkey.DeviceType == e.DeviceType || e.DeviceType == HotkeyDeviceType.Any)
			{
				this.Hotkey.KeyPattern.Pattern = e.KeyPattern.Pattern;
				this.Hotkey.KeyPattern.IsPatternComplete = e.KeyPattern.IsPatternComplete;
				this.Hotkey.KeyPattern.IsPatternCleared = e.KeyPattern.IsPatternCleared;

				this.ValidateKeyPattern();
			}
		}

		/// <summary>
		/// Checks run in order. An unchanged pattern returns Ok with no further checks; for
		/// example, original "A" and current "A" passes at once. An incomplete pattern yields
		/// IncompletePattern and skips the helper. Otherwise the helper checks a clone against the
		/// workspace and Hotkeys. Any non-Ok result also marks the textbox invalid.
		/// </summary>
		private ValidationResult ValidateKeyPattern()
		{
			ValidationResult result = ValidationResult.Ok;

			if (this.Hotkey.KeyPattern.Pattern == this.originalKeyPattern.Pattern)
			{
				return ValidationResult.Ok;
			}

			if (!this.Hotkey.KeyPattern.IsPatternComplete)
			{
				result = ValidationResult.IncompletePattern;
			}

			if (result == ValidationResult.Ok)
			{
				result = HotkeyValidationHelper.ValidateKeyPattern(
					(KeyPatternDO)this.Hotkey.KeyPattern.Clone(),
					this.Hotkey.HotkeyFunction.Workspace,
					this.Hotkeys);
			}

			if (result != ValidationResult.Ok)
			{
				string errorMessage = string.Empty;

				switch (result)
				{
					case ValidationResult.Assigned:
						errorMessage = Properties.Resources.Hotkeys_Validation_Assigned;
						break;

					case ValidationResult.AssignedPart:
						errorMessage = Properties.Resources.Hotkeys_Validation_AssignedPart;
						break;

					// Keyboard and any device not listed above fall through to the keyboard
					// message.
					case ValidationResult.IncompletePattern:
						if (this.Hotkey.DeviceType == HotkeyDeviceType.Joystick)
						{
							errorMessage = Properties.Resources.Hotkeys_Validation_Incomplete_Joystick;
						}
						else if (this.Hotkey.DeviceType == HotkeyDeviceType.JogShuttle)
						{
							errorMessage = Properties.Resources.Hotkeys_Validation_Incomplete_JogDial;
						}
						else if (this.Hotkey.DeviceType == HotkeyDeviceType.Keypad)
						{
							errorMessage = Properties.Resources.Hotkeys_Validation_Incomplete_Keypad;
						}
						else
						{
							errorMessage = Properties.Resources.Hotkeys_Validation_Incomplete_Keyboard;
						}

						break;

					case ValidationResult.NoActionSelected:
						errorMessage = Properties.Resources.Hotkeys_Validation_NoAction;
						break;

					case ValidationResult.NoParameterSelected:
						errorMessage = Properties.Resources.Hotkeys_Validation_NoParameter;
						break;

					// Joystick and jog shuttle reuse their incomplete-pattern messages, while
					// keypad and keyboard have separate empty-pattern texts.
					case ValidationResult.NullOrEmpty:
						if (this.Hotkey.DeviceType == HotkeyDeviceType.Joystick)
						{
							errorMessage = Properties.Resources.Hotkeys_Validation_Incomplete_Joystick;
						}
						else if (this.Hotkey.DeviceType == HotkeyDeviceType.JogShuttle)
						{
							errorMessage = Properties.Resources.Hotkeys_Validation_Incomplete_JogDial;
						}
						else if (this.Hotkey.DeviceType == HotkeyDeviceType.Keypad)
						{
							errorMessage = Properties.Resources.Hotkeys_Validation_NullEmpty_Keypad;
						}
						else
						{
							errorMessage = Properties.Resources.Hotkeys_Validation_NullEmpty_Keyboard;
						}
						break;

					default:
						throw new ArgumentException("The validation result was not recognized");
				}

				// Get the BindingExpression for the textbox which is used to mark it with an invalid error message.
				BindingExpression bindingExpression = BindingOperations.GetBindingExpression(TextBoxBinding, TextBox.TextProperty);

				// Mark the textbox as invalid and define its invalid error message by instantiating a new ValidationError object.
				Validation.MarkInvalid(bindingExpression, new ValidationError(new ExceptionValidationRule(), TextBinding, errorMessage, null));
			}

			return result;
		}

			#endregion Methods
	}
}
