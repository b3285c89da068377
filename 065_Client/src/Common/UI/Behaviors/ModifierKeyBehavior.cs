namespace Client.Common.UI.Behaviors
{
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    /// <summary>
    ///     Models a behavior for the an object whose purpose is to help key down and key up events,
    ///     mainly to set the properties of modifier keys: ctrl, shift, alt
    /// </summary>
    public class ModifierKeyBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Updated by OnKey from key events; setting it from a binding does not read the real
        /// keyboard.
        /// </summary>
        public static readonly DependencyProperty IsCtrlPressedProperty = DependencyProperty.Register(
            "IsCtrlPressed", typeof(bool), typeof(ModifierKeyBehavior));

        public static readonly DependencyProperty IsShiftPressedProperty = DependencyProperty.Register(
            "IsShiftPressed", typeof(bool), typeof(ModifierKeyBehavior));

        public static readonly DependencyProperty IsAltPressedProperty = DependencyProperty.Register(
            "IsAltPressed", typeof(bool), typeof(ModifierKeyBehavior));

        /// <summary>
        /// Recomputed after every key event as the OR of the three flags above.
        /// </summary>
        public static readonly DependencyProperty IsModifierKeyPressedProperty = DependencyProperty.Register(
            "IsModifierKeyPressed", typeof(bool), typeof(ModifierKeyBehavior));

        /// <summary>
        /// Gets or sets a value indicating whether the ctrl key is pressed or not.
        /// </summary>
        public bool IsCtrlPressed
        {
            get
            {
                return (bool)this.GetValue(IsCtrlPressedProperty);
            }

            set
            {
                this.SetValue(IsCtrlPressedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the shift key is pressed or not.
        /// </summary>
        public bool IsShiftPressed
        {
            get
            {
                return (bool)this.GetValue(IsShiftPressedProperty);
            }

            set
            {
                this.SetValue(IsShiftPressedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the alt key is pressed or not.
        /// </summary>
        public bool IsAltPressed
        {
            get
            {
                return (bool)this.GetValue(IsAltPressedProperty);
            }

            set
            {
                this.SetValue(IsAltPressedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether any of the modifier keys (Ctrl, Shift, Alt) is pressed or not.
        /// </summary>
        public bool IsModifierKeyPressed
        {
            get
            {
                return (bool)this.GetValue(IsModifierKeyPressedProperty);
            }

            set
            {
                this.SetValue(IsModifierKeyPressedProperty, value);
            }
        }

        /// <summary>
        /// Initializes the ModifierKeyBehavior object.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // We need to listen both for the key events and for modifier keys events, thus ...
            var main = Application.Current.MainWindow;
            // Main window preview events see keys even when focus is outside the associated
            // element, so the flags stay right when focus moves.
            main.PreviewKeyDown += this.OnKey;
            main.PreviewKeyUp += this.OnKey;
            // The element's own events fire as well, so one key press may update the flags twice;
            // the result is the same.
            this.AssociatedObject.KeyDown += this.OnKey;
            this.AssociatedObject.KeyUp += this.OnKey;
        }

        /// <summary>
        /// Releases the resources used by the ModifierKeyBehavior object.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();
            // During shutdown the main window may already be gone; the element handlers are then
            // left attached.
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow == null)
            {
                return;
            }

            mainWindow.PreviewKeyDown -= this.OnKey;
            mainWindow.PreviewKeyUp -= this.OnKey;
            this.AssociatedObject.KeyDown -= this.OnKey;
            this.AssociatedObject.KeyUp -= this.OnKey;
        }

        /// <summary>
        /// Occurs on key down and key up events.
        /// </summary>
        /// <remarks>
        /// If the ctrl, shift or alt keys are pressed or release, their boolean values are set.
        /// If one of these values has changed, the IsModifierKeyPressed boolean value is updated as well.
        /// </remarks>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="keyEventArgs">
        /// The event data for the key down and key up events.
        /// </param>
        private void OnKey(object sender, KeyEventArgs keyEventArgs)
        {
            // Left and right variants share one flag, so releasing one while the other is held
            // reports not pressed.
            if (keyEventArgs.Key == Key.LeftCtrl || keyEventArgs.Key == Key.RightCtrl)
            {
                this.IsCtrlPressed = keyEventArgs.IsDown;
            }
            if (keyEventArgs.Key == Key.LeftShift || keyEventArgs.Key == Key.RightShift)
            {
                this.IsShiftPressed = keyEventArgs.IsDown;
            }
            if (keyEventArgs.Key == Key.LeftAlt || keyEventArgs.Key == Key.RightAlt)
            {
                // Any Alt change also clears the Ctrl flag, so Ctrl plus Alt never shows both as
                // pressed.
                this.IsCtrlPressed = false;
                this.IsAltPressed = keyEventArgs.IsDown;
            }

            // Every key event, modifier or not, refreshes this value from the current flags.
            this.IsModifierKeyPressed = this.IsCtrlPressed || this.IsShiftPressed || this.IsAltPressed;
        }
    }
}
