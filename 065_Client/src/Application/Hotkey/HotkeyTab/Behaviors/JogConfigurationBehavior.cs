/*
 * Captures jog-shuttle key presses as the Jog pattern being edited in a HotkeyTextBoxControl. Each
 * jog key press, or Delete or Backspace to clear, is checked by the validator for a clash with
 * another hotkey. Any clash is recorded on the row's HotkeyViewModel, and the pattern and error
 * text are pushed into the control on the UI thread. Between the control's EditingStarted and
 * EditingFinished events the jog service is paused, and detaching resumes it. The hotkey being
 * edited is read once from the DataContext when the behavior attaches.
 */
using System;
using System.Globalization;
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
    public class JogConfigurationBehavior : BehaviorBase<HotkeyTextBoxControl>
    {
        /// <summary>
        /// All four services are resolved from ServiceResolver in the parameterless constructor, so
        /// they must be registered before the behavior is created.
        /// </summary>
        private readonly IDispatcherService dispatcherService;
        private readonly IHotkeyValidator hotkeyValidator;
        private readonly IJogService jogService;
        private readonly IHotkeyNameService hotkeyNameService;

        /// <summary>
        /// Taken from the DataContext only in Initialize; it stays null if the DataContext is not a
        /// HotkeyViewModel at that moment, and later DataContext changes are not followed.
        /// </summary>
        private HotkeyModel hotkeyModel;

        public JogConfigurationBehavior()
        {
            dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
            hotkeyValidator = ServiceResolver.Resolve<IHotkeyValidator>();
            jogService = ServiceResolver.Resolve<IJogService>();
            hotkeyNameService = ServiceResolver.Resolve<IHotkeyNameService>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            // TelvonexJogShuttle.KeyDown is static and holds this behavior until Uninitialize removes
            // the handler.
            TelvonexJogShuttle.KeyDown += OnJogKeyDown;
            AssociatedObject.PreviewKeyDown += OnKeyDown;
            AssociatedObject.EditingStarted += OnEditingStarted;
            AssociatedObject.EditingFinished += OnEditingFinished;

            if (AssociatedObject.DataContext is HotkeyViewModel vm)
            {
                // Passed to GetConflictedHotkey as the hotkey being edited.
                hotkeyModel = vm.Hotkey;
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            TelvonexJogShuttle.KeyDown -= OnJogKeyDown;
            AssociatedObject.PreviewKeyDown -= OnKeyDown;
            AssociatedObject.EditingStarted -= OnEditingStarted;
            AssociatedObject.EditingFinished -= OnEditingFinished;

            // Resuming here keeps the jog service from staying paused when the behavior detaches
            // in the middle of an edit.
            jogService.IsPaused = false;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Delete and Backspace clear the pattern: the empty string goes through the same
            // validation and reaches the control as a completed pattern, so a commit then sets
            // Text to empty.
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                UpdateTextBoxRenamePattern(string.Empty);
            }
        }

        private void OnJogKeyDown(object sender, JogShuttleEventArgs e)
        {
            // This handler hangs off a static event and is not tied to the control's thread, which
            // is why every control and view-model update below goes through DispatchOnUIThread.
            UpdateTextBoxRenamePattern(JogHelper.ConvertToString(e.KeyDownIndex));
        }

        private void OnEditingStarted(object sender, EventArgs e)
        {
            jogService.IsPaused = true;
        }

        private void OnEditingFinished(object sender, EventArgs e)
        {
            jogService.IsPaused = false;
        }

        private void UpdateTextBoxRenamePattern(string pattern)
        {
            var errorMessage = string.Empty;
            // The conflict check runs before dispatching, on whatever thread raised the event.
            var conflictedHotkey = hotkeyValidator.GetConflictedHotkey(pattern, InputDevice.Jog, hotkeyModel);

            if (conflictedHotkey != null)
            {
                // The resource text takes the conflicting hotkey's action name as its single
                // argument.
                errorMessage = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.Hotkey_Validation_ConflictedPattern_ErrorMessage,
                    hotkeyNameService.GetActionName(conflictedHotkey));

                dispatcherService.DispatchOnUIThread(() =>
                {
                    if (AssociatedObject.DataContext is HotkeyViewModel vm)
                    {
                        vm.ConflictedHotkey = conflictedHotkey;
                    }

                });
            }

            dispatcherService.DispatchOnUIThread(() =>
            {
                // A pattern without a conflict clears any conflict recorded for an earlier pattern.
                if (conflictedHotkey == null && AssociatedObject.DataContext is HotkeyViewModel vm)
                {
                    vm.ConflictedHotkey = null;
                }

                // isPatternCompleted is always true, because one jog key is a whole pattern and
                // may be committed as it stands.
                AssociatedObject.UpdateRenamePattern(pattern, true, errorMessage);
            });
        }
    }
}
