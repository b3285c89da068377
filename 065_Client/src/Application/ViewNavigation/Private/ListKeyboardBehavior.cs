/*
 * Maps key presses on an ItemsControl to four bindable commands: Shift+Up, Shift+Down, Delete and
 * F2. It listens on PreviewKeyDown, so these keys are handled before the ItemsControl sees them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Application.ViewNavigation.Private
{
    public class ListKeyboardBehavior : BehaviorBase<ItemsControl>
    {
        public static readonly DependencyProperty F2CommandProperty =
            DependencyProperty.Register("F2Command", typeof(ICommand), typeof(ListKeyboardBehavior));

        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(ListKeyboardBehavior));

        public static readonly DependencyProperty ShiftUpCommandProperty =
            DependencyProperty.Register("ShiftUpCommand", typeof(ICommand), typeof(ListKeyboardBehavior));

        public static readonly DependencyProperty ShiftDownCommandProperty =
            DependencyProperty.Register("ShiftDownCommand", typeof(ICommand), typeof(ListKeyboardBehavior));

        public ICommand F2Command
        {
            get { return (ICommand) GetValue(F2CommandProperty); }
            set { SetValue(F2CommandProperty, value); }
        }

        public ICommand DeleteCommand
        {
            get { return (ICommand) GetValue(DeleteCommandProperty); }
            set { SetValue(DeleteCommandProperty, value); }
        }

        public ICommand ShiftUpCommand
        {
            get { return (ICommand)GetValue(ShiftUpCommandProperty); }
            set { SetValue(ShiftUpCommandProperty, value); }
        }

        public ICommand ShiftDownCommand
        {
            get { return (ICommand)GetValue(ShiftDownCommandProperty); }
            set { SetValue(ShiftDownCommandProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewKeyDown += OnKeyDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewKeyDown -= OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Equality rather than a flag test means Shift must be the only modifier;
            // Ctrl+Shift+Up does not count.
            bool isModShiftOn = Keyboard.Modifiers == ModifierKeys.Shift;

            switch (e.Key)
            {
                case Key.Up:
                    // Without Shift the key is left unhandled, so the ItemsControl's normal arrow
                    // key navigation still runs.
                    if (!isModShiftOn)
                        break;
                    // Each command is run with a null parameter, and a null command is skipped.
                    ShiftUpCommand?.Execute(null);
                    e.Handled = true;
                    break;

                case Key.Down:
                    if (!isModShiftOn)
                        break;
                    ShiftDownCommand?.Execute(null);
                    e.Handled = true;
                    break;

                case Key.Delete:
                    // Delete and F2 are marked handled even when no command is bound, so they
                    // never reach the ItemsControl.
                    DeleteCommand?.Execute(null);
                    e.Handled = true;
                    break;

                case Key.F2:
                    F2Command?.Execute(null);
                    e.Handled = true;
                    break;
            }
        }
    }
}
