namespace Client.Common.UI.Behaviors
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Behavior class for attaching commands to mouse events
    /// </summary>
    public class MouseButtonCommandBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Left Button Up Command Property
        /// </summary>
        public static readonly DependencyProperty LeftButtonUpCommandProperty =
            DependencyProperty.Register("LeftButtonUpCommand", typeof(ICommand), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Left Button Up Command Parameter Property
        /// </summary>
        public static readonly DependencyProperty LeftButtonUpCommandParameterProperty =
            DependencyProperty.Register("LeftButtonUpCommandParameter", typeof(object), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Right Button Up Command Property
        /// </summary>
        public static readonly DependencyProperty RightButtonUpCommandProperty =
            DependencyProperty.Register("RightButtonUpCommand", typeof(ICommand), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Right Button Up Command Parameter Property
        /// </summary>
        public static readonly DependencyProperty RightButtonUpCommandParameterProperty =
            DependencyProperty.Register("RightButtonUpCommandParameter", typeof(object), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Left Button Down Command Property
        /// </summary>
        public static readonly DependencyProperty LeftButtonDownCommandProperty =
            DependencyProperty.Register("LeftButtonDownCommand", typeof(ICommand), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Left Button Down Command Parameter Property
        /// </summary>
        public static readonly DependencyProperty LeftButtonDownCommandParameterProperty =
            DependencyProperty.Register("LeftButtonDownCommandParameter", typeof(object), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Right Button Down Command Property
        /// </summary>
        public static readonly DependencyProperty RightButtonDownCommandProperty =
            DependencyProperty.Register("RightButtonDownCommand", typeof(ICommand), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Right Button Down Command Parameter Property
        /// </summary>
        public static readonly DependencyProperty RightButtonDownCommandParameterProperty =
            DependencyProperty.Register("RightButtonDownCommandParameter", typeof(object), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Mouse Up Command Property
        /// </summary>
        public static readonly DependencyProperty MouseUpCommandProperty =
            DependencyProperty.Register("MouseUpCommand", typeof(ICommand), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Mouse Up Command Parameter Property
        /// </summary>
        public static readonly DependencyProperty MouseUpCommandParameterProperty =
            DependencyProperty.Register("MouseUpCommandParameter", typeof(object), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Mouse Down Command Property
        /// </summary>
        public static readonly DependencyProperty MouseDownCommandProperty =
            DependencyProperty.Register("MouseDownCommand", typeof(ICommand), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// Mouse Down Command Parameter Property
        /// </summary>
        public static readonly DependencyProperty MouseDownCommandParameterProperty =
            DependencyProperty.Register("MouseDownCommandParameter", typeof(object), typeof(MouseButtonCommandBehavior));

        /// <summary>
        /// MouseButtonCommandBehavior class constructor
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Initializing static command in static ctor.")]
        static MouseButtonCommandBehavior()
        {
            LeftButtonDownRoutedCommand = new RoutedCommand();
            LeftButtonUpRoutedCommand = new RoutedCommand();
            RightButtonDownRoutedCommand = new RoutedCommand();
            RightButtonUpRoutedCommand = new RoutedCommand();
            MouseDownRoutedCommand = new RoutedCommand();
            MouseUpRoutedCommand = new RoutedCommand();
        }

        /// <summary>
        ///     Gets the delayed command to be executed.
        /// </summary>
        public static ICommand LeftButtonDownRoutedCommand { get; private set; }

        /// <summary>
        ///     Gets the delayed command to be executed.
        /// </summary>
        public static ICommand LeftButtonUpRoutedCommand { get; private set; }

        /// <summary>
        ///     Gets the delayed command to be executed.
        /// </summary>
        public static ICommand RightButtonDownRoutedCommand { get; private set; }

        /// <summary>
        ///     Gets the delayed command to be executed.
        /// </summary>
        public static ICommand RightButtonUpRoutedCommand { get; private set; }

        /// <summary>
        ///     Gets the delayed command to be executed.
        /// </summary>
        public static ICommand MouseDownRoutedCommand { get; private set; }

        /// <summary>
        ///     Gets the delayed command to be executed.
        /// </summary>
        public static ICommand MouseUpRoutedCommand { get; private set; }

        /// <summary>
        ///     Gets or sets the left click command to be executed.
        /// </summary>
        public ICommand LeftButtonDownCommand
        {
            get
            {
                return (ICommand)this.GetValue(LeftButtonDownCommandProperty);
            }

            set
            {
                this.SetValue(LeftButtonDownCommandProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the parameter to pass to the left click command.
        /// </summary>
        public object LeftButtonDownCommandParameter
        {
            get
            {
                return this.GetValue(LeftButtonDownCommandParameterProperty);
            }

            set
            {
                this.SetValue(LeftButtonDownCommandParameterProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the left click command to be executed.
        /// </summary>
        public ICommand LeftButtonUpCommand
        {
            get
            {
                return (ICommand)this.GetValue(LeftButtonUpCommandProperty);
            }

            set
            {
                this.SetValue(LeftButtonUpCommandProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the parameter to pass to the left click command.
        /// </summary>
        public object LeftButtonUpCommandParameter
        {
            get
            {
                return this.GetValue(LeftButtonUpCommandParameterProperty);
            }

            set
            {
                this.SetValue(LeftButtonUpCommandParameterProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the right click command to be executed.
        /// </summary>
        public ICommand RightButtonDownCommand
        {
            get
            {
                return (ICommand)this.GetValue(RightButtonDownCommandProperty);
            }

            set
            {
                this.SetValue(RightButtonDownCommandProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the parameter to pass to the right click command.
        /// </summary>
        public object RightButtonDownCommandParameter
        {
            get
            {
                return this.GetValue(RightButtonDownCommandParameterProperty);
            }

            set
            {
                this.SetValue(RightButtonDownCommandParameterProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the right click command to be executed.
        /// </summary>
        public ICommand RightButtonUpCommand
        {
            get
            {
                return (ICommand)this.GetValue(RightButtonUpCommandProperty);
            }

            set
            {
                this.SetValue(RightButtonUpCommandProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the parameter to pass to the right click command.
        /// </summary>
        public object RightButtonUpCommandParameter
        {
            get
            {
                return this.GetValue(RightButtonUpCommandParameterProperty);
            }

            set
            {
                this.SetValue(RightButtonUpCommandParameterProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the mouse down command to be executed.
        /// </summary>
        public ICommand MouseDownCommand
        {
            get
            {
                return (ICommand)this.GetValue(MouseDownCommandProperty);
            }

            set
            {
                this.SetValue(MouseDownCommandProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the parameter to pass to the mouse down command.
        /// </summary>
        public object MouseDownCommandParameter
        {
            get
            {
                return this.GetValue(MouseDownCommandParameterProperty);
            }

            set
            {
                this.SetValue(MouseDownCommandParameterProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the mouse up command to be executed.
        /// </summary>
        public ICommand MouseUpCommand
        {
            get
            {
                return (ICommand)this.GetValue(MouseUpCommandProperty);
            }

            set
            {
                this.SetValue(MouseUpCommandProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets the parameter to pass to the mouse up command.
        /// </summary>
        public object MouseUpCommandParameter
        {
            get
            {
                return this.GetValue(MouseUpCommandParameterProperty);
            }

            set
            {
                this.SetValue(MouseUpCommandParameterProperty, value);
            }
        }

        /// <summary>
        /// Initializes the mouse button command behavior object when it is attached to an element.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Left and right button events are routed through the general mouse events, so they
            // see the same handled state as those.
            this.AssociatedObject.MouseLeftButtonDown += this.OnMouseLeftButtonDown;
            this.AssociatedObject.MouseLeftButtonUp += this.OnMouseLeftButtonUp;
            this.AssociatedObject.MouseRightButtonDown += this.OnMouseRightButtonDown;
            this.AssociatedObject.MouseRightButtonUp += this.OnMouseRightButtonUp;
            // Fires for any button, including middle and extra buttons, after the button-specific
            // handler.
            this.AssociatedObject.MouseDown += this.OnMouseDown;
            this.AssociatedObject.MouseUp += this.OnMouseUp;
        }

        /// <summary>
        /// Removes mouse click event handlers when the behavior is detached from the element.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();

            this.AssociatedObject.MouseLeftButtonDown -= this.OnMouseLeftButtonDown;
            this.AssociatedObject.MouseLeftButtonUp -= this.OnMouseLeftButtonUp;
            this.AssociatedObject.MouseRightButtonDown -= this.OnMouseRightButtonDown;
            this.AssociatedObject.MouseRightButtonUp -= this.OnMouseRightButtonUp;
            this.AssociatedObject.MouseDown -= this.OnMouseDown;
            this.AssociatedObject.MouseUp -= this.OnMouseUp;
        }

        /// <summary>
        /// Validates the command, executes if valid.
        /// </summary>
        /// <param name="command">
        /// Command to validate and execute.
        /// </param>
        /// <param name="parameter">
        /// Parameter to include with the command.
        /// </param>
        private static void ValidateAndExecute(ICommand command, object parameter)
        {
            if (command == null || !command.CanExecute(parameter))
            {
                return;
            }

            command.Execute(parameter);
        }

        /// <summary>
        /// Occurs when user clicks the left mouse button down.
        /// </summary>
        /// <remarks>
        /// Validates the command, executes if valid.
        /// </remarks>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse button event args
        /// </param>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ValidateAndExecute(this.LeftButtonDownCommand, this.LeftButtonDownCommandParameter);
            // A routed command executed this way targets the element with keyboard focus, not
            // necessarily the element that was clicked.
            ValidateAndExecute(LeftButtonDownRoutedCommand, this.LeftButtonDownCommandParameter);
        }

        /// <summary>
        /// Occurs when user releases the left mouse button up.
        /// </summary>
        /// <remarks>
        /// Validates the command, executes if valid.
        /// </remarks>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse button event args
        /// </param>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ValidateAndExecute(this.LeftButtonUpCommand, this.LeftButtonUpCommandParameter);
            ValidateAndExecute(LeftButtonUpRoutedCommand, this.LeftButtonUpCommandParameter);
        }

        /// <summary>
        /// Occurs when user clicks the right mouse button down.
        /// </summary>
        /// <remarks>
        /// Validates the command, executes if valid.
        /// </remarks>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse button event args
        /// </param>
        private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ValidateAndExecute(this.RightButtonDownCommand, this.RightButtonDownCommandParameter);
            ValidateAndExecute(RightButtonDownRoutedCommand, this.RightButtonDownCommandParameter);
        }

        /// <summary>
        /// Occurs when user releases the right mouse button up.
        /// </summary>
        /// <remarks>
        /// Validates the command, executes if valid.
        /// </remarks>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse button event args
        /// </param>
        private void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ValidateAndExecute(this.RightButtonUpCommand, this.RightButtonUpCommandParameter);
            ValidateAndExecute(RightButtonUpRoutedCommand, this.RightButtonUpCommandParameter);
        }

        /// <summary>
        /// Occurs when user presses the mouse button down (any).
        /// </summary>
        /// <remarks>
        /// Validates the command, executes if valid.
        /// </remarks>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse button event args
        /// </param>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            ValidateAndExecute(this.MouseDownCommand, this.MouseDownCommandParameter);
            ValidateAndExecute(MouseDownRoutedCommand, this.MouseDownCommandParameter);
        }

        /// <summary>
        /// Occurs when user releases the mouse button up.
        /// </summary>
        /// <remarks>
        /// Validates the command, executes if valid.
        /// </remarks>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse button event args
        /// </param>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            ValidateAndExecute(this.MouseUpCommand, this.MouseUpCommandParameter);
            ValidateAndExecute(MouseUpRoutedCommand, this.MouseUpCommandParameter);
        }
    }
}
