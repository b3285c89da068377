/*
 * Routes WPF key events from the main window and the monitor service into the shared key pattern
 * handler, which matches them against configured hotkeys. Init resolves the main window and
 * subscribes the same two handlers to both sources, and Stop unsubscribes them. Stop does nothing
 * until Init has run. Key down edits or builds the pattern: direct keys run on their own, other
 * keys only form a pattern after Ctrl, and each added key tries to execute at once. Key up clears
 * the pattern when Ctrl or a direct key is released in execution mode.
 */
namespace Client.Application.Hotkeys.Private
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Client.Application.ApplicationWindow;
    using Client.LiveView.WorkspaceLiveView.Monitor;

    /// <summary>
    /// Handles the keyboard logic passed to the application from Windows.
    /// </summary>
    [SingleInstance]
    public class HotkeyKeyboardHandler : IHotkeyKeyboardHandler
    {
        private readonly IKeyPatternHandler keyPatternHandler;
        private readonly IMonitorService monitorService;
        private readonly Lazy<IAcsMainWindowViewModel> mainWindowViewModel;

        /// <summary>
        /// Stays null until Init runs, which is how Stop tells that nothing was subscribed.
        /// </summary>
        private Window mainWindow;

        public HotkeyKeyboardHandler(
            IKeyPatternHandler keyPatternHandler,
            IMonitorService monitorService,
            Lazy<IAcsMainWindowViewModel> mainWindowViewModel)
        {
            this.keyPatternHandler = keyPatternHandler;
            this.monitorService = monitorService;
            this.mainWindowViewModel = mainWindowViewModel;

            // Exposes the private handler methods as delegates. Both are assigned once here and
            // never change.
            this.KeyDownEventHandler = this.KeyDownHandler;
            this.KeyUpEventHandler = this.KeyUpHandler;
        }

        public KeyEventHandler KeyDownEventHandler { get; private set; }

        public KeyEventHandler KeyUpEventHandler { get; private set; }

        public void Init()
        {
            // Reading the Lazy here instead of in the constructor means the main window view model
            // is only resolved when Init runs.
            this.mainWindow = this.mainWindowViewModel.Value.Window;

            // PreviewKeyDown tunnels, so this handler sees keys before the focused control does,
            // and setting Handled stops them from going further.
            this.mainWindow.PreviewKeyDown += this.KeyDownHandler;
            this.mainWindow.KeyUp += this.KeyUpHandler;
            // The monitor service feeds the same handlers, so both sources share one pattern
            // state.
            this.monitorService.PreviewKeyDown += this.KeyDownHandler;
            this.monitorService.KeyUp += this.KeyUpHandler;

            Log.Debug("HotkeyKeyboardHandler initialized.");
        }

        public void Stop()
        {
            if (this.mainWindow == null)
            {
                return;
            }

            this.mainWindow.PreviewKeyDown -= this.KeyDownHandler;
            this.mainWindow.KeyUp -= this.KeyUpHandler;
            this.monitorService.PreviewKeyDown -= this.KeyDownHandler;
            this.monitorService.KeyUp -= this.KeyUpHandler;

            Log.Debug("HotkeyKeyboardHandler stopped.");
        }

        private void KeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.IsRepeat)
            {
                // Key presses should only activate on 'key down' and not with 'key repeat'
                // This is set to 'false' whe the key stops repeating 
                return;
            }

            // WPF reports Key.System for keys pressed together with Alt, so Alt combinations never
            // reach the pattern.
            if (Client.Application.Hotkeys.HotkeyInvalidKeys.IsInvalidKey(e) || e.Key == Key.System)
            {
                return;
            }

            // Backspace and Delete take back the last keyboard key, so a typed sequence can be
            // corrected.
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                this.keyPatternHandler.RemoveLastKey(HotkeyDeviceType.Keyboard);
                return;
            }

            if (e.Key == Key.Escape)
            {
                this.keyPatternHandler.Clear();
                return;
            }

            // A direct key is marked handled only if its one-key pattern executed, so an unmatched
            // direct key still reaches the focused control.
            if (HotkeyDirectKeys.IsDirectKey(e.Key))
            {
                if (this.HandleDirectKey(e.Key))
                {
                    Log.Debug("Handling direct key. Handled key event {0}.", e);
                    e.Handled = true;
                }

                return;
            }

            // Other keys join the pattern only when the LeftCtrl key name is already in it.
            if (this.keyPatternHandler.Contains(KeyNameHelper.GetKeyName(Key.LeftCtrl)) || e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                // Pressing Ctrl starts a new sequence holding only that Ctrl key.
                if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                {
                    this.keyPatternHandler.Clear();
                    this.keyPatternHandler.AddKey(KeyNameHelper.GetKeyName(e.Key), HotkeyDeviceType.Keyboard, false);
                    return;
                }

                // Each key tries to execute at once. If there is no match, the key stays in the
                // pattern and the next key extends it.
                this.keyPatternHandler.AddKey(KeyNameHelper.GetKeyName(e.Key), HotkeyDeviceType.Keyboard, true);

                if (!this.keyPatternHandler.TryExecuteKeyPattern())
                {
                    return;
                }

                // After a match, the pattern is reset to LeftCtrl alone, so another key pressed
                // while Ctrl is held starts a fresh sequence.
                this.keyPatternHandler.Clear();
                this.keyPatternHandler.AddKey(KeyNameHelper.GetKeyName(Key.LeftCtrl), HotkeyDeviceType.Keyboard, false);
                Log.Debug("Executed key pattern. Handled key event {0}.", e);
                e.Handled = true;
            }
        }

        private void KeyUpHandler(object sender, KeyEventArgs e)
        {
            // Releasing the pattern's leading key clears it only in execution mode, so a pattern
            // being configured survives the release.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl || HotkeyDirectKeys.IsDirectKey(e.Key))
            {
                if (this.keyPatternHandler.IsInExecutionMode)
                {
                    this.keyPatternHandler.Clear();
                }
            }
        }

        /// <summary>
        /// Drops any partial sequence and returns whether the single-key pattern matched a hotkey.
        /// </summary>
        private bool HandleDirectKey(Key key)
        {
            this.keyPatternHandler.Clear();
            this.keyPatternHandler.AddKey(KeyNameHelper.GetKeyName(key), HotkeyDeviceType.Keyboard, true);

            return this.keyPatternHandler.TryExecuteKeyPattern();
        }
    }
}
