/*
 * Lookless WPF control that carries a flyout's header and content, along with pin state, expand
 * direction and close, pin and resize commands. All of these are dependency properties, so a
 * control template and bindings can drive them. It holds no logic of its own: the commands are
 * whatever a binding supplies, and the template decides when they are raised.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Common.Flyout.Private
{
    public class FlyoutContentControl : HeaderedContentControl
    {
        public static readonly DependencyProperty IsPinnedProperty;
        public static readonly DependencyProperty CloseFlyoutCommandProperty;
        public static readonly DependencyProperty IsExpandingToLeftProperty;
        public static readonly DependencyProperty PinFlyoutCommandProperty;
        public static readonly DependencyProperty ResizeCommandProperty;

        static FlyoutContentControl()
        {
            // Registered without metadata, so the bool properties default to false and the command
            // properties to null until something sets or binds them.
            IsPinnedProperty = DependencyProperty.Register(nameof(IsPinned), typeof(bool), typeof(FlyoutContentControl));

            CloseFlyoutCommandProperty = DependencyProperty.Register(
                nameof(CloseFlyoutCommand),
                typeof(ICommand),
                typeof(FlyoutContentControl));

            IsExpandingToLeftProperty =
                DependencyProperty.Register(nameof(IsExpandingToLeft), typeof(bool), typeof(FlyoutContentControl));

            PinFlyoutCommandProperty =
                DependencyProperty.Register(nameof(PinFlyoutCommand), typeof(ICommand), typeof(FlyoutContentControl));

            // If bound to FlyoutItemViewModel.ResizeCommand, the template must pass
            // DragDeltaEventArgs as the command parameter, because Resize casts to that type.
            ResizeCommandProperty =
                DependencyProperty.Register(nameof(ResizeCommand), typeof(ICommand), typeof(FlyoutContentControl));
            // Makes WPF look up the default style under this type instead of
            // HeaderedContentControl, so the control's look has to come from a style keyed on
            // FlyoutContentControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlyoutContentControl), new FrameworkPropertyMetadata(typeof(FlyoutContentControl)));
        }

        public bool IsExpandingToLeft
        {
            get => (bool)this.GetValue(IsExpandingToLeftProperty);
            set => this.SetValue(IsExpandingToLeftProperty, value);
        }

        public bool IsPinned
        {
            get => (bool)this.GetValue(IsPinnedProperty);
            set => this.SetValue(IsPinnedProperty, value);
        }

        public ICommand CloseFlyoutCommand
        {
            get => (ICommand)this.GetValue(CloseFlyoutCommandProperty);
            set => this.SetValue(CloseFlyoutCommandProperty, value);
        }

        public ICommand PinFlyoutCommand
        {
            get => (ICommand)this.GetValue(PinFlyoutCommandProperty);
            set => this.SetValue(PinFlyoutCommandProperty, value);
        }

        public ICommand ResizeCommand
        {
            get => (ICommand)this.GetValue(ResizeCommandProperty);
            set => this.SetValue(ResizeCommandProperty, value);
        }
    }
}
