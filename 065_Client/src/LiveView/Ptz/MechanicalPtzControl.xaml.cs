/*
 * A WPF user control that holds six ICommand dependency properties, for zoom in, zoom out and
 * moving up, down, left and right, which code or bindings can set on it. Each property is a plain
 * registration with no default value and no change callback, so a command that nobody sets reads
 * back as null. The constructor does nothing but load the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.LiveView.Ptz
{
    /// <summary>
    /// Interaction logic for MechanicalPtzControl.xaml
    /// </summary>
    public partial class MechanicalPtzControl : UserControl
    {
        // ReSharper disable once MemberCanBePrivate.Global
        public static readonly DependencyProperty ZoomInCommandProperty = DependencyProperty.Register(nameof(ZoomInCommand), typeof(ICommand), typeof(MechanicalPtzControl));

        // ReSharper disable once MemberCanBePrivate.Global
        public static readonly DependencyProperty ZoomOutCommandProperty = DependencyProperty.Register(nameof(ZoomOutCommand), typeof(ICommand), typeof(MechanicalPtzControl));

        // ReSharper disable once MemberCanBePrivate.Global
        public static readonly DependencyProperty MoveUpCommandProperty = DependencyProperty.Register(nameof(MoveUpCommand), typeof(ICommand), typeof(MechanicalPtzControl));

        // ReSharper disable once MemberCanBePrivate.Global
        public static readonly DependencyProperty MoveDownCommandProperty = DependencyProperty.Register(nameof(MoveDownCommand), typeof(ICommand), typeof(MechanicalPtzControl));

        // ReSharper disable once MemberCanBePrivate.Global
        public static readonly DependencyProperty MoveLeftCommandProperty = DependencyProperty.Register(nameof(MoveLeftCommand), typeof(ICommand), typeof(MechanicalPtzControl));

        // ReSharper disable once MemberCanBePrivate.Global
        public static readonly DependencyProperty MoveRightCommandProperty = DependencyProperty.Register(nameof(MoveRightCommand), typeof(ICommand), typeof(MechanicalPtzControl));

        public MechanicalPtzControl()
        {
            // InitializeComponent builds the element tree declared in the XAML, and nothing in
            // that tree exists until it has run.
            InitializeComponent();
        }

        /// <summary>
        /// Each wrapper only forwards to GetValue or SetValue, because WPF bindings write through
        /// the property system and skip these accessors.
        /// </summary>
        public ICommand ZoomInCommand
        {
            // The registration gives no default, so while nothing is set GetValue returns null and
            // the cast passes that null through.
            get => (ICommand)GetValue(ZoomInCommandProperty);
            // SetValue stores a local value, which takes precedence over a style setter for the
            // same property.
            set => SetValue(ZoomInCommandProperty, value);
        }

        public ICommand ZoomOutCommand
        {
            get => (ICommand)GetValue(ZoomOutCommandProperty);
            set => SetValue(ZoomOutCommandProperty, value);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public ICommand MoveUpCommand
        {
            get => (ICommand)GetValue(MoveUpCommandProperty);
            set => SetValue(MoveUpCommandProperty, value);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public ICommand MoveDownCommand
        {
            get => (ICommand)GetValue(MoveDownCommandProperty);
            set => SetValue(MoveDownCommandProperty, value);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public ICommand MoveLeftCommand
        {
            get => (ICommand)GetValue(MoveLeftCommandProperty);
            set => SetValue(MoveLeftCommandProperty, value);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public ICommand MoveRightCommand
        {
            get => (ICommand)GetValue(MoveRightCommandProperty);
            set => SetValue(MoveRightCommandProperty, value);
        }
    }
}
