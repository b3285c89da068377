/*
 * Code-behind for a control that shows a hotkey pattern as text and swaps in a rename text box for
 * editing. Editing starts from StartRenameCommand (F2) or any mouse down, and EditingStarted is
 * raised. It ends through commit, cancel, loss of focus or unload, and each of these resets the
 * rename state and raises EditingFinished. The edited value lives in RenameText. It is copied into
 * Text only when IsCompleteRenamePattern is set, which outside code does through
 * UpdateRenamePattern. IsRenaming decides which of the two elements is visible and moves focus
 * between them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Logging;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;

namespace Client.Application.Hotkey.HotkeyTab
{
    public partial class HotkeyTextBoxControl
    {
        /// <summary>
        /// The handlers StartRenameOperation, CancelRenameOperation and CommitRenameOperation carry
        /// out these commands; OnLoaded binds F2 to StartRenameCommand.
        /// </summary>
        public static readonly RoutedCommand CancelRenameCommand = new RoutedCommand();

        public static readonly RoutedCommand CommitRenameCommand = new RoutedCommand();

        public static readonly RoutedCommand StartRenameCommand = new RoutedCommand();

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(HotkeyTextBoxControl));
        /// <summary>
        /// Defaults to true; OnLoaded forces it to false when the control sits inside a
        /// ListBoxItem.
        /// </summary>
        public static readonly DependencyProperty IsTextBlockFocusableProperty = DependencyProperty.Register("IsTextBlockFocusable", typeof(bool), typeof(HotkeyTextBoxControl), new PropertyMetadata(true));
        private static readonly DependencyProperty RenameTextProperty = DependencyProperty.Register("RenameText", typeof(string), typeof(HotkeyTextBoxControl));
        private static readonly DependencyProperty TextVisibilityProperty = DependencyProperty.Register("TextVisibility", typeof(Visibility), typeof(HotkeyTextBoxControl));
        private static readonly DependencyProperty RenameTextVisibilityProperty = DependencyProperty.Register("RenameTextVisibility", typeof(Visibility), typeof(HotkeyTextBoxControl));
        /// <summary>
        /// Defaults to true and is reset to true on every path that ends editing.
        /// </summary>
        private static readonly DependencyProperty IsRenamePatternValidProperty = DependencyProperty.Register("IsRenamePatternValid", typeof(bool), typeof(HotkeyTextBoxControl), new PropertyMetadata(true));
        /// <summary>
        /// The change callback keeps ErrorMessage in step: false sets the not-unique message and
        /// true clears it. The callback does not run for the default value.
        /// </summary>
        private static readonly DependencyProperty IsPatternValidProperty = DependencyProperty.Register("IsPatternValid", typeof(bool), typeof(HotkeyTextBoxControl), new PropertyMetadata(true, OnIsPatternInvalidPropertyChanged));
        private static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(HotkeyTextBoxControl), new PropertyMetadata(null));

        /// <summary>
        /// Set by cancel so that the lost-focus handler, which fires when focus leaves the hidden
        /// text box, does not commit RenameText.
        /// </summary>
        private bool isCanceled;
        /// <summary>
        /// The lost-focus handler reads this field directly, because writing the IsRenaming
        /// property would rerun UpdateVisibility.
        /// </summary>
        private bool isRenaming;
        private ListBoxItem listBoxItem;

        public HotkeyTextBoxControl()
        {
            InitializeComponent();
            UpdateVisibility();
        }

        public event EventHandler<EventArgs> EditingFinished;

        public event EventHandler<EventArgs> EditingStarted;

        public bool IsTextBlockFocusable
        {
            get => (bool) GetValue(IsTextBlockFocusableProperty);
            set => SetValue(IsTextBlockFocusableProperty, value);
        }

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string RenameText
        {
            get => (string) GetValue(RenameTextProperty);
            set => SetValue(RenameTextProperty, value);
        }

        public bool IsRenamePatternValid
        {
            get => (bool) GetValue(IsRenamePatternValidProperty);
            set => SetValue(IsRenamePatternValidProperty, value);
        }

        public bool IsPatternValid
        {
            get => (bool) GetValue(IsPatternValidProperty);
            set => SetValue(IsPatternValidProperty, value);
        }

        public string ErrorMessage
        {
            get => (string) GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        /// <summary>
        /// A plain CLR property that cannot be bound; it is set through UpdateRenamePattern and
        /// cleared on every exit path.
        /// </summary>
        public bool IsCompleteRenamePattern { get; set; }

        private Visibility TextVisibility
        {
            get => (Visibility) GetValue(TextVisibilityProperty);
            set => SetValue(TextVisibilityProperty, value);
        }

        private Visibility RenameTextVisibility
        {
            get => (Visibility) GetValue(RenameTextVisibilityProperty);
            set => SetValue(RenameTextVisibilityProperty, value);
        }

        /// <summary>
        /// The setter calls UpdateVisibility even when the value has not changed. Setting true
        /// again therefore re-copies Text into RenameText and selects it again.
        /// </summary>
        private bool IsRenaming
        {
            get => isRenaming;
            set
            {
                isRenaming = value;
                UpdateVisibility();
            }
        }

        /// <summary>
        /// ErrorMessage is always updated, but validity changes only while the rename box is
        /// visible. For example, an empty errorMessage marks the pattern valid, and a non-empty one
        /// marks it invalid.
        /// </summary>
        public void UpdateRenamePattern(string newRenamePattern, bool isPatternCompleted, string errorMessage)
        {
            RenameText = newRenamePattern;
            IsCompleteRenamePattern = isPatternCompleted;

            if (RenameTextVisibility == Visibility.Visible)
            {
                IsRenamePatternValid = string.IsNullOrEmpty(errorMessage);
            }

            ErrorMessage = errorMessage;
        }

        private static void OnIsPatternInvalidPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var hotkeyControl = (HotkeyTextBoxControl) d;
            hotkeyControl.ErrorMessage = hotkeyControl.IsPatternValid ? null : Properties.Resources.Hotkey_Validation_PatternNotUnique_ErrorMessage;
        }

        /// <summary>
        /// Walks up the visual tree and checks the starting object itself first. It returns null
        /// when no ancestor has type T, and it recurses once per tree level.
        /// </summary>
        private static T GetParent<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null)
            {
                return null;
            }

            if (dependencyObject is T)
            {
                return (T) dependencyObject;
            }

            return GetParent<T>(VisualTreeHelper.GetParent(dependencyObject));
        }

        private void UpdateVisibility()
        {
            if (IsRenaming)
            {
                // Editing starts from the current committed pattern, and SelectAll lets the next
                // input replace it whole.
                RenameText = Text;

                TextVisibility = Visibility.Collapsed;
                RenameTextVisibility = Visibility.Visible;

                renameTextBox.Focus();
                renameTextBox.SelectAll();
            }
            else
            {
                // Read before the text box collapses, since a collapsed element no longer keeps
                // keyboard focus.
                var setFocusToTextBlock = textBlock.Focusable && renameTextBox.IsFocused;

                TextVisibility = Visibility.Visible;
                RenameTextVisibility = Visibility.Collapsed;

                if (setFocusToTextBlock)
                {
                    // Moving focus away from the text box is what triggers the lost-focus path
                    // when that handler is wired to it.
                    textBlock.Focus();
                }
            }
        }

        private void StartRenameOperation(object sender, ExecutedRoutedEventArgs e)
        {
            // IsRenaming is set first so that Text is copied and the box focused before the cancel
            // flag clears and listeners hear that editing started.
            IsRenaming = true;
            isCanceled = false;
            EditingStarted?.Invoke(this, EventArgs.Empty);
        }

        private void CancelRenameOperation(object sender, ExecutedRoutedEventArgs e)
        {
            // The flag must be set before IsRenaming becomes false: that focus move fires
            // lost-focus, which would otherwise commit the pending pattern.
            isCanceled = true;
            IsRenaming = false;

            IsCompleteRenamePattern = false;
            IsRenamePatternValid = true;

            EditingFinished?.Invoke(this, EventArgs.Empty);
        }

        private void CommitRenameOperation(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - User reconfigured hotkey: {0} to: {1}", Text, RenameText);
            // An incomplete pattern is dropped, and editing still ends with the old Text kept.
            if (IsCompleteRenamePattern)
            {
                Text = RenameText;
            }

            IsRenaming = false;
            isCanceled = false;

            IsCompleteRenamePattern = false;
            RenameText = string.Empty;
            IsRenamePatternValid = true;

            EditingFinished?.Invoke(this, EventArgs.Empty);
        }

        private void EditableTextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Commits only when editing was active, not cancelled and the pattern is complete.
            // Every other lost-focus path just resets.
            if (!isCanceled && IsCompleteRenamePattern && isRenaming)
            {
                Text = RenameText;
            }

            IsRenaming = false;
            isCanceled = false;

            IsCompleteRenamePattern = false;
            RenameText = string.Empty;
            IsRenamePatternValid = true;

            EditingFinished?.Invoke(this, EventArgs.Empty);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            MouseDown += OnMouseDown;

            // Inside a list item, F2 and the start command are attached to the item, and the text
            // block is made non-focusable so the item keeps focus.
            listBoxItem = GetParent<ListBoxItem>(this);
            if (listBoxItem != null)
            {
                var inputBindings = new InputBinding(StartRenameCommand, new KeyGesture(Key.F2));
                UserInteractionTelemetry.SetCommand(inputBindings, StartRenameCommand);
                UserInteractionTelemetry.SetTelemetryName(inputBindings, "Rename");
                UserInteractionTelemetry.SetTelemetryParent(inputBindings, userControl.listBoxItem);
                listBoxItem.InputBindings.Add(inputBindings);

                listBoxItem.CommandBindings.Add(new CommandBinding(StartRenameCommand, StartRenameOperation));

                IsTextBlockFocusable = false;
            }
            else
            {
                // Outside a list item, F2 is bound on the text block only when it can take focus.
                if (IsTextBlockFocusable)
                {
                    var inputBinding = new InputBinding(StartRenameCommand, new KeyGesture(Key.F2));
                    UserInteractionTelemetry.SetCommand(inputBinding, StartRenameCommand);
                    UserInteractionTelemetry.SetTelemetryName(inputBinding, "Rename");
                    UserInteractionTelemetry.SetTelemetryParent(inputBinding, userControl.listBoxItem);
                    textBlock.InputBindings.Add(inputBinding);
                }
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            MouseDown -= OnMouseDown;
            // An unload in the middle of an edit is handled like a cancel, so listeners such as
            // the jog behavior still get EditingFinished.
            if (IsRenaming)
            {
                isCanceled = true;
                IsRenaming = false;

                IsCompleteRenamePattern = false;
                RenameText = string.Empty;
                IsRenamePatternValid = true;

                EditingFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The rename starts after the current mouse input has been handled;
            // StartRenameOperation ignores its arguments, so null values are accepted.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                StartRenameOperation(null, null);
            }));
        }
    }
}
